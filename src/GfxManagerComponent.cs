/*
 * Plays pooled effects for a fixed lifetime. PlayGfx fetches an instance from AssetPoolManager,
 * places it under a parent and records GfxLifeTime seconds left. Update counts each entry down by
 * Time.deltaTime and recycles it once the time reaches zero.
 */
using System.Collections.Generic;
using TelbeBex;
using UnityEngine;

/// <summary>
/// 特效管理：从对象池取出特效播放，短暂存在后放回对象池
/// </summary>
public class GfxManagerComponent : Component
{
    private const float GfxLifeTime = 1f;

    private readonly List<GameObject> m_kPlaying = new List<GameObject>();
    /// <summary>
    /// Parallel to m_kPlaying: every add and every removal touches the same index in both lists.
    /// </summary>
    private readonly List<float> m_kLeftTimes = new List<float>();

    public void Awake()
    {
        Log.Info("GfxManagerComponent", "特效组件挂载");
    }

    public void Update()
    {
        // Backwards so RemoveAt does not skip the next entry; with 0.02 s frames, an effect is
        // recycled after about 50 updates.
        for (int i = m_kPlaying.Count - 1; i >= 0; i--)
        {
            m_kLeftTimes[i] -= Time.deltaTime;
            if (m_kLeftTimes[i] <= 0)
            {
                AssetPoolManager.Instance.Recycle(m_kPlaying[i]);
                m_kPlaying.RemoveAt(i);
                m_kLeftTimes.RemoveAt(i);
            }
        }
    }

    public void PlayGfx(string _path, Transform _parent, Vector3 _position)
    {
        var obj = AssetPoolManager.Instance.Fetch(_path, AssetConstant.AssetsType.Model) as GameObject;
        obj.transform.SetParent(_parent);
        obj.transform.position = _position;
        m_kPlaying.Add(obj);
        m_kLeftTimes.Add(GfxLifeTime);
    }

    /// <summary>
    /// 不指定位置时在父节点处播放
    /// </summary>
    public void PlayGfx(string _path, Transform _parent)
    {
        PlayGfx(_path, _parent, _parent.position);
    }
}
