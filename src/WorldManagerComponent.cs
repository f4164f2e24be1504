/*
 * Awake creates actor and audio holder objects and a Unity UI EventSystem under the given parent
 * object. The component also tracks the scene's logic objects: each is added at most once and can
 * be removed. ClearSence empties the list and disposes every object that was in it.
 */
using System.Collections.Generic;
using TelbeBex;
using UnityEngine;

/// <summary>
/// 世界管理：角色与音频节点（挂在 App 的常驻对象下）、UI 事件系统，以及场景中的逻辑对象
/// </summary>
public class WorldManagerComponent : Component
{
    public GameObject m_kActorNode;
    public GameObject m_kAudioNode;
    public UnityEngine.EventSystems.EventSystem m_kEventSystem;

    private readonly List<LogicObject> m_kLogicObjects = new List<LogicObject>();

    public void Awake(GameObject _parentGameObject)
    {
        Log.Info("WorldManagerComponent", "世界组件挂载");
        m_kActorNode = new GameObject("ActorNode");
        m_kActorNode.transform.SetParent(_parentGameObject.transform);
        m_kAudioNode = new GameObject("AudioNode");
        m_kAudioNode.transform.SetParent(_parentGameObject.transform);
        var eventSystem = new GameObject("EventSystem");
        eventSystem.transform.SetParent(_parentGameObject.transform);
        m_kEventSystem = eventSystem.AddComponent<UnityEngine.EventSystems.EventSystem>();
    }

    public void AddLogicalObjectToSence(LogicObject _logicObject)
    {
        if (!m_kLogicObjects.Contains(_logicObject))
        {
            m_kLogicObjects.Add(_logicObject);
        }
    }

    public void RemoveLogicalObjectToSence(LogicObject _logicObject)
    {
        m_kLogicObjects.Remove(_logicObject);
    }

    /// <summary>
    /// 清场：释放场景中所有逻辑对象
    /// </summary>
    public void ClearSence()
    {
        // Copying and clearing before disposing keeps the loop valid if Dispose calls
        // RemoveLogicalObjectToSence, which then finds nothing to remove.
        LogicObject[] objects = m_kLogicObjects.ToArray();
        m_kLogicObjects.Clear();
        foreach (LogicObject logicObject in objects)
        {
            logicObject.Dispose();
        }
    }
}
