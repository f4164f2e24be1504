/*
 * Saves and loads values in Unity PlayerPrefs under string keys. The awake system calls the
 * component's Awake, which only logs. Floats, strings and ints are stored as native PlayerPrefs
 * entries. Any other type is stored as LitJson text and read back with GetObject.
 */
using TelbeBex;
using LitJson;
using UnityEngine;

[ObjectEventSystem]
public class PlayerPrefsComponentAwakeSystem : AAwake<PlayerPrefsComponent>
{
    public override void Awake(PlayerPrefsComponent _self)
    {
        _self.Awake();
    }
}

public class PlayerPrefsComponent : TelbeBex.Component
{
    public void Awake()
    {
        Log.Info("PlayerPrefsComponent", $"存档组件挂载");
    }

#pragma warning disable CS1998
    /// <summary>
    /// The Save overloads contain no awaits, so they run synchronously. Overload resolution picks
    /// the non-generic versions for float, string and int, so only other types reach this JSON
    /// path.
    /// </summary>
    public async void Save<T>(string _key, T _data)
    {
        PlayerPrefs.SetString(_key, JsonMapper.ToJson(_data));
    }

    public async void Save(string _key, float _data)
    {
        PlayerPrefs.SetFloat(_key, _data);
    }

    public async void Save(string _key, string _data)
    {
        PlayerPrefs.SetString(_key, _data);
    }

    public async void Save(string _key, int _data)
    {
        PlayerPrefs.SetInt(_key, _data);
    }
#pragma warning restore CS1998

    /// <summary>
    /// If the key is absent, this returns default(T) without parsing.
    /// </summary>
    public T GetObject<T>(string _key)
    {
        if (PlayerPrefs.HasKey(_key))
        {
            return JsonMapper.ToObject<T>(PlayerPrefs.GetString(_key));
        }
        
        return default;
    }

    public string GetString(string _key)
    {
        return PlayerPrefs.GetString(_key);
    }

    public float GetFloat(string _key)
    {
        return PlayerPrefs.GetFloat(_key);
    }

    public int GetInt(string _key)
    {
        return PlayerPrefs.GetInt(_key);
    }
}
