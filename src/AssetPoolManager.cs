/*
 * Reuses GameObject instances per resource path. Create loads each prefab once, caches it, and
 * records the path of every instance it makes. Recycle deactivates an instance, parents it under
 * this singleton and pushes it onto its path's stack. Fetch pops one or falls back to Create, then
 * unparents and activates it, and PreLoad fills a pool by creating and recycling at once.
 */
using System.Collections.Generic;
using TelbeBex;
using UnityEngine;

public class AssetConstant
{
    public enum AssetsType
    {
        Model,
    }
}

/// <summary>
/// 资源对象池：按资源路径缓存实例，Fetch 取出（没有则从 Resources 实例化），Recycle 放回
/// </summary>
public class AssetPoolManager : AMonoSingleton<AssetPoolManager>
{
    private readonly Dictionary<string, Stack<GameObject>> m_kPools = new Dictionary<string, Stack<GameObject>>();
    private readonly Dictionary<GameObject, string> m_kPaths = new Dictionary<GameObject, string>();
    private readonly Dictionary<string, GameObject> m_kPrefabs = new Dictionary<string, GameObject>();

    public void PreLoad(string _path, AssetConstant.AssetsType _type, int _count)
    {
        for (int i = 0; i < _count; i++)
        {
            Recycle(Create(_path));
        }
    }

    public UnityEngine.Object Fetch(string _path, AssetConstant.AssetsType _type)
    {
        Stack<GameObject> pool;
        GameObject obj = m_kPools.TryGetValue(_path, out pool) && pool.Count > 0 ? pool.Pop() : Create(_path);
        obj.transform.SetParent(null);
        obj.SetActive(true);
        return obj;
    }

    public void Recycle(GameObject _obj)
    {
        _obj.SetActive(false);
        _obj.transform.SetParent(transform);
        Stack<GameObject> pool;
        // The path comes from m_kPaths, so an object that Create did not make has no entry and
        // this lookup throws.
        if (!m_kPools.TryGetValue(m_kPaths[_obj], out pool))
        {
            m_kPools[m_kPaths[_obj]] = pool = new Stack<GameObject>();
        }
        pool.Push(_obj);
    }

    private GameObject Create(string _path)
    {
        GameObject prefab;
        if (!m_kPrefabs.TryGetValue(_path, out prefab))
        {
            m_kPrefabs[_path] = prefab = Resources.Load<GameObject>(_path);
        }
        GameObject obj = Instantiate(prefab);
        m_kPaths[obj] = _path;
        return obj;
    }
}
