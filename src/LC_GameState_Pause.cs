/*
 * Pauses the game style while this state is active and resumes it when the state ends.
 */
using TelbeBex;

/// <summary>
/// 暂停：进入时暂停对局，离开时恢复
/// </summary>
public class LC_GameState_Pause : StateBase
{
    public override void Start()
    {
        GameStylesManager.Instance.GamePause(true);
    }

    public override void End()
    {
        GameStylesManager.Instance.GamePause(false);
    }
}
