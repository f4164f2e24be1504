/*
 * Entity that wraps one UI prefab loaded by UI_Manager. Set m_kUIFullPath before calling Create,
 * which loads the prefab as a view or a component, reveals it and runs the InitUI hook. Dispose
 * uses the stored isComponent flag to pick the matching release call.
 */
using TelbeBex;
using UnityEngine;

public class UI_PrefabController : Entity
{
    public string m_kUIFullPath { get; set; }

    public UI_Prefab m_kUI { get; set; }

    private bool isComponent = false;

    public virtual void InitUI()
    {

    }

    /// <summary>
    /// Returning this lets callers chain Create directly after construction.
    /// </summary>
    public virtual UI_PrefabController Create(bool _isComponent = false)
    {
        isComponent = _isComponent;
        if (!isComponent)
        {
            m_kUI = ASingleton<UI_Manager>.Instance.LoadView(m_kUIFullPath);
            m_kUI.Reveal(null);
            InitUI();
        }
        else
        {
            m_kUI = ASingleton<UI_Manager>.Instance.LoadComponent(m_kUIFullPath);
            m_kUI.Reveal(null);
            InitUI();
        }
        return this;
    }

    /// <summary>
    /// A view is only hidden, by its path, while a component is destroyed through this controller.
    /// base.Dispose runs last, after the UI is released.
    /// </summary>
    public override void Dispose()
    {
        if (!isComponent)
        {
            ASingleton<UI_Manager>.Instance.HideUI(m_kUI.m_kUIFullPath);
        }
        else
        {
            ASingleton<UI_Manager>.Instance.DestroyComponent(this);
        }

        base.Dispose();
    }
}
