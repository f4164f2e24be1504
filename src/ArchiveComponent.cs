using UnityEngine;
using LitJson;
using TelbeBex;

/// <summary>
/// 存档系统挂载
/// </summary>
[ObjectEventSystem]
public class ArchiveComponentAwakeSystem : AAwake<ArchiveComponent>
{
    /// <summary>
    /// Forwards the framework's awake event to the component.
    /// </summary>
    public override void Awake(ArchiveComponent _self)
    {
        _self.Awake();
    }
}

/// <summary>
/// 存档系统
/// </summary>
public class ArchiveComponent:Component
{
    public ArchiveComponent(){ }

    public void Awake()
    {

    }

    public void SaveObject<T>(T _obj)
    {
        // Stored under the type's name as the JSON text that GetObject reads back.
        PlayerPrefs.SetString(typeof(T).Name, JsonMapper.ToJson(_obj));
    }

    public T GetObject<T>(string _json)
    {
        // LitJson fills T by member name, so JSON keys must match T's fields or properties.
        T _t = JsonMapper.ToObject<T>(_json);
        return _t;
    }
}
