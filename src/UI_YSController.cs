/*
 * Loads the UI/UI_YS view and makes its OK button dispose this controller.
 */
using UnityEngine.UI;

/// <summary>
/// 首次运行的提示：一段本地化文字和关闭它的确定按钮
/// </summary>
public class UI_YSController : UI_PrefabController
{
    public UI_YSController()
    {
        m_kUIFullPath = "UI/UI_YS";
    }

    public override void InitUI()
    {
        m_kUI.transform.Find("OK").GetComponent<Button>().onClick.AddListener(Dispose);
    }
}
