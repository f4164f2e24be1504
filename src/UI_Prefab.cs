/*
 * Root UI component holding its load path; Reveal shows it and ignores the parameter.
 */
using UnityEngine;

/// <summary>
/// 界面预制体根节点上的组件
/// </summary>
public class UI_Prefab : MonoBehaviour
{
    public string m_kUIFullPath;

    public void Reveal(object _param)
    {
        gameObject.SetActive(true);
    }
}
