/*
 * Test harness that appends a line to a UI Text for each ad request sent to the BelriniaAdsMgr
 * singleton and for each ad event it raises, so a tester can read the order of calls and callbacks
 * on screen.
 */
using UnityEngine;
using UnityEngine.UI;
public class BelriniaAdsTest : MonoBehaviour {
    public Text text;
    private void Instance_OnAdRewarded(object sender, System.EventArgs e)
    {
        text.text += "OnAdRewarde\n";
    }

    private void Instance_OnRewardAdClosed(object sender, System.EventArgs e)
    {
        text.text += "OnRewardAdClosed\n";
    }

    private void Instance_OnInsertAdClosed(object sender, System.EventArgs e)
    {
        text.text += "OnInsertAdClosed\n";
    }

    private void Instance_OnIconAdClosed(object sender, System.EventArgs e)
    {
        text.text += "OnIconAdClosed\n";
    }

    void Start () {
        // Init runs before the four handlers are attached to the singleton, and none of them are
        // detached here.
        BelriniaAdsMgr.Instance.Init("1");
        BelriniaAdsMgr.Instance.OnAdRewarded += Instance_OnAdRewarded;
        BelriniaAdsMgr.Instance.OnIconAdClosed += Instance_OnIconAdClosed;
        BelriniaAdsMgr.Instance.OnInsertAdClosed += Instance_OnInsertAdClosed;
        BelriniaAdsMgr.Instance.OnRewardAdClosed += Instance_OnRewardAdClosed;
    }

    /// <summary>
    /// Each public Show and Close method takes no arguments, so it can be bound to a Button onClick
    /// in the inspector; it logs its name first, then forwards to the manager.
    /// </summary>
    public void ShowIcon()
    {
        text.text += "ShowIcon\n";
        BelriniaAdsMgr.Instance.ShowIcon(BelriniaAdsIconPosition.TopRight);
    }
    public void ShowInsert()
    {
        text.text += "ShowInsert\n";
        BelriniaAdsMgr.Instance.ShowInsert();
    }
    public void ShowReward()
    {
        text.text += "ShowReward\n";
        BelriniaAdsMgr.Instance.ShowReward();
    }
    public void CloseIcon()
    {
        text.text += "CloseIcon\n";
        BelriniaAdsMgr.Instance.CloseIcon();
    }
    public void CloseInsert()
    {
        text.text += "CloseInsert\n";
        BelriniaAdsMgr.Instance.CloseInsert();
    }
    public void CloseReward()
    {
        text.text += "CloseReward\n";
        BelriniaAdsMgr.Instance.CloseReward();
    }
    /// <summary>
    /// Runs only when this object is clicked through a collider; logs at error level.
    /// </summary>
    private void OnMouseDown()
    {
        Debug.LogError("Down");
    }
}
