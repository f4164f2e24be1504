/*
 * Shows level, total score, round score against its target, and combo count, with a pause button.
 * InitUI finds the text fields and button under the view and subscribes to RefreshGrade, which
 * copies the scores from the sending GameStylesShoot. The button toggles the game state machine
 * between play and pause.
 */
using TelbeBex;
using UnityEngine.UI;

/// <summary>
/// 对局界面：关卡、总分、本关得分/目标分（收到 RefreshGrade 时刷新）、连击数，以及暂停/继续按钮
/// </summary>
public class UI_PlayController : UI_PrefabController
{
    private Text m_kTotalLevel;
    private Text m_kTotalGrade;
    private Text m_kCouncilGrade;
    private Text m_kComb;

    public UI_PlayController()
    {
        m_kUIFullPath = "UI/UI_Play";
    }

    public override void InitUI()
    {
        m_kTotalLevel = m_kUI.transform.Find("TotalLevel").GetComponent<Text>();
        m_kTotalGrade = m_kUI.transform.Find("TotalGrade").GetComponent<Text>();
        m_kCouncilGrade = m_kUI.transform.Find("CouncilGrade").GetComponent<Text>();
        m_kComb = m_kUI.transform.Find("Comb").GetComponent<Text>();
        m_kUI.transform.Find("Pause").GetComponent<Button>().onClick.AddListener(OnPause);
        ObserverHelper<bool>.AddListener(MessageMonitorType.RefreshGrade, OnRefreshGrade);
    }

    private void OnRefreshGrade(object _sender, MessageArgs<bool> _args)
    {
        // The cast throws unless the sender is a GameStylesShoot; the bool payload is unused.
        var style = (GameStylesShoot)_sender;
        m_kTotalLevel.text = style.TotalLevel.ToString();
        m_kTotalGrade.text = style.TotalGrade.ToString();
        // Example: CouncilGrade 30 and CouncilGradeMax 100 show as 30/100.
        m_kCouncilGrade.text = style.CouncilGrade + "/" + style.CouncilGradeMax;
    }

    public void Comb(int _comboTime)
    {
        m_kComb.text = _comboTime.ToString();
    }

    private void OnPause()
    {
        var machine = World.Scene.GetComponent<GameStateMachineComponent>();
        // In any other state the button does nothing.
        if (machine.m_eCurrentStateType == StateType.Game_Play)
        {
            machine.ChangeState(StateType.Game_Pause);
        }
        else if (machine.m_eCurrentStateType == StateType.Game_Pause)
        {
            machine.ChangeState(StateType.Game_Play);
        }
    }
}
