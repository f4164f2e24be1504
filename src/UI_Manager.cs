/*
 * Creates UI controllers on demand, calls their methods by name and instantiates UI prefabs from
 * Resources. Execute keeps one controller per controller type, creates a new one once the old one
 * is disposed, and invokes the named public instance method through reflection. LoadView caches
 * the instantiated view per path, while LoadComponent instantiates a new copy each call.
 */
using System;
using System.Collections.Generic;
using TelbeBex;
using UnityEngine;

/// <summary>
/// 界面管理：每种界面控制器一个实例（释放后再用时新建），按方法名调用；界面预制体从 Resources 加载，整页界面按路径缓存
/// </summary>
public class UI_Manager : ASingleton<UI_Manager>
{
    private readonly Dictionary<Type, UI_PrefabController> m_kControllers = new Dictionary<Type, UI_PrefabController>();
    private readonly Dictionary<string, UI_Prefab> m_kViews = new Dictionary<string, UI_Prefab>();

    public object Execute<T>(string _method, params object[] _args) where T : UI_PrefabController
    {
        UI_PrefabController controller;
        if (!m_kControllers.TryGetValue(typeof(T), out controller) || controller.Disposed)
        {
            m_kControllers[typeof(T)] = controller = ComponentFactory.Instance.Create<T>();
        }
        // GetMethod is given a name only: an unknown name gives null, which throws at Invoke, and
        // an overloaded name throws AmbiguousMatchException.
        return typeof(T).GetMethod(_method).Invoke(controller, _args);
    }

    public UI_Prefab LoadView(string _path)
    {
        UI_Prefab view;
        if (!m_kViews.TryGetValue(_path, out view))
        {
            m_kViews[_path] = view = Load(_path);
        }
        return view;
    }

    public UI_Prefab LoadComponent(string _path)
    {
        return Load(_path);
    }

    public void HideUI(string _path)
    {
        UI_Prefab view;
        if (m_kViews.TryGetValue(_path, out view))
        {
            view.gameObject.SetActive(false);
        }
    }

    public void DestroyComponent(UI_PrefabController _controller)
    {
        UnityEngine.Object.Destroy(_controller.m_kUI.gameObject);
    }

    private UI_Prefab Load(string _path)
    {
        UI_Prefab view = GameObject.Instantiate(Resources.Load<GameObject>(_path)).GetComponent<UI_Prefab>();
        view.m_kUIFullPath = _path;
        return view;
    }
}
