/*
 * Prepares a round: opens the play UI only the first time this state is entered, starts a game on
 * every entry, and finishes at once into Game_Play.
 */
using TelbeBex;

/// <summary>
/// 准备：对局界面未打开时打开它，开始一局，进入 Game_Play
/// </summary>
public class LC_GameState_Ready : StateBase
{
    private bool m_bPlayViewOpened;

    public override void Init()
    {
        m_eNextStateType = StateType.Game_Play;
    }

    public override void Start()
    {
        if (!m_bPlayViewOpened)
        {
            m_bPlayViewOpened = true;
            UI_Manager.Instance.Execute<UI_PlayController>("Create", false);
        }
        GameStylesManager.Instance.SatrtGame();
    }

    public override StateProcessResult Process()
    {
        return StateProcessResult.Finish;
    }
}
