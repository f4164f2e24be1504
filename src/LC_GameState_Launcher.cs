/*
 * Boots the game: Start asks SceneManagerComponent to load the GameMap scene, and the load
 * callback creates the game style and sets m_bLoaded. Process holds until then and moves to the
 * requested state, or to Game_Ready if none was requested. It then clears the request so it is
 * used only once.
 */
using TelbeBex;

/// <summary>
/// 启动：加载数据表与地图场景，场景加载完成后创建玩法，然后进入 m_eNextStateWhenLoadingFinish（未指定时为 Game_Ready）
/// </summary>
public class LC_GameState_Launcher : StateBase
{
    private const string MapSceneName = "GameMap";

    private bool m_bLoaded;

    public override void Start()
    {
        m_bLoaded = false;
        // Reading DBManager.Instance here creates it on first use, which opens the database before
        // the map load begins.
        Log.Info("Launcher", $"数据表加载完成 CharType {DBManager.Instance.m_kCS_CharType.m_kDataEntryTable.Count}");
        World.Scene.GetComponent<SceneManagerComponent>().BeginLoad(MapSceneName, _operation =>
        {
            GameStylesManager.Instance.InitGame();
            GameStylesManager.Instance.CurrentGameStyles.m_kMapName = MapSceneName;
            m_bLoaded = true;
        });
    }

    public override StateProcessResult Process()
    {
        if (!m_bLoaded)
        {
            return StateProcessResult.Hold;
        }
        var machine = World.Scene.GetComponent<GameStateMachineComponent>();
        m_eNextStateType = machine.m_eNextStateWhenLoadingFinish != StateType.None ? machine.m_eNextStateWhenLoadingFinish : StateType.Game_Ready;
        machine.m_eNextStateWhenLoadingFinish = StateType.None;
        return StateProcessResult.Finish;
    }
}
