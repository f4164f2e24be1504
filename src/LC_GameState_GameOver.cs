/*
 * Ends a round. On its first Process after Start, it logs the shooting style's result, level and
 * total score and calls GameStylesManager.GameOver. It then holds for WaitTime seconds of frame
 * time before finishing into Game_Ready.
 */
using TelbeBex;
using UnityEngine;

/// <summary>
/// 结束：结算本局，2 秒后回到 Game_Ready（胜利进入下一关，失败重新开始，由 RestGameData 决定保留哪些总数）
/// </summary>
public class LC_GameState_GameOver : StateBase
{
    private const float WaitTime = 2f;

    private float m_fTime;
    private bool m_bGameOver;

    public override void Init()
    {
        m_eNextStateType = StateType.Game_Ready;
    }

    public override void Start()
    {
        m_fTime = 0;
        // Reset on every entry so that each round is settled exactly once.
        m_bGameOver = false;
    }

    public override StateProcessResult Process()
    {
        // 在状态机的逻辑帧中结算，而不是在对局逻辑遍历链条时
        if (!m_bGameOver)
        {
            m_bGameOver = true;
            var style = (GameStylesShoot)GameStylesManager.Instance.CurrentGameStyles;
            Log.Info("GameOver", $"{style.m_kGameOverType} 关卡 {style.TotalLevel} 总分 {style.TotalGrade}");
            GameStylesManager.Instance.GameOver();
        }
        m_fTime += Time.deltaTime;
        return m_fTime >= WaitTime ? StateProcessResult.Finish : StateProcessResult.Hold;
    }
}
