/*
 * Base game mode made of empty virtual hooks that a concrete mode overrides. m_kMapName names the
 * scene unloaded on teardown.
 */
using UnityEngine;

public class GameStylesBase
{
    public string m_kMapName { get; set; }
    public GameStylesBase() { }
    public virtual void Init()
    {

    }

    public virtual void GameStart()
    {

    }

    public virtual void UpdateLogic()
    {

    }

    public virtual void GameOver()
    {

    }
    public virtual void GamePause(bool _pause)
    {

    }
}
