/*
 * Singleton that holds the active game mode and forwards lifecycle calls to it. InitGame must run
 * before SatrtGame, GameOver or GamePause, since those use CurrentGameStyles directly.
 */
using UnityEngine;


public class GameStylesManager : TelbeBex.ASingleton<GameStylesManager>
{
    public GameStylesBase CurrentGameStyles { get; private set; }

    public GameStylesManager()
    {
    
    }

    public void InitGame()
    {
        // The only mode created here is GameStylesShoot.
        CurrentGameStyles = new GameStylesShoot();
        CurrentGameStyles.Init();
    }

    public void SatrtGame()
    {
        CurrentGameStyles.GameStart();
    }

    public void GameOver()
    {
        CurrentGameStyles.GameOver();
    }

    public void GamePause(bool _pause)
    {
        CurrentGameStyles.GamePause(_pause);
    }

    public override void UpdateLogic()
    {
        // Unlike the other forwarders, this one tolerates no active mode, so it keeps ticking
        // safely after DestoryGame.
        if (CurrentGameStyles != null)
        {
            CurrentGameStyles.UpdateLogic();
        }
    }

    public void DestoryGame()
    {
        UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(CurrentGameStyles.m_kMapName);
        // The scene unload is only started here. The mode reference is dropped immediately and a
        // full collection is forced.
        CurrentGameStyles = null;
        System.GC.Collect();
    }
}
