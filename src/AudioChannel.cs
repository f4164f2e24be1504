/*
 * Plays clips for one channel, each on its own AudioSource GameObject under a given parent, and
 * tracks them until they are freed. Play starts a clip and stores how many further plays remain.
 * UpdateLogic, when called, restarts finished sources until that count runs out and then destroys
 * them. Stop frees sources by clip name, and UpdateRate reapplies the channel volume from
 * AudioManagerComponent.
 */
using System.Collections.Generic;
using TelbeBex;
using UnityEngine;

/// <summary>
/// 音频通道：每个音频在父节点下建一个 AudioSource 播放。循环的一直播放到停止，不循环的播放 loopPlayCount 次，播完释放。
/// 音量取 AudioManagerComponent 中本通道的比率（BGM 用 BGMRate，其余用 SoundEffectRate）。
/// </summary>
public class AudioChannel
{
    public enum AudioChannelType
    {
        BGM,
        FightSound,
    }

    private class AudioItem
    {
        public AudioSource m_kSource;
        public int m_iLeftPlayCount;
    }

    private readonly AudioChannelType m_eChannelType;
    private readonly List<AudioItem> m_kItems = new List<AudioItem>();

    public AudioChannel(AudioChannelType _channelType)
    {
        m_eChannelType = _channelType;
    }

    private float Rate
    {
        get
        {
            var audioManager = World.Scene.GetComponent<AudioManagerComponent>();
            return m_eChannelType == AudioChannelType.BGM ? audioManager.BGMRate : audioManager.SoundEffectRate;
        }
    }

    public void Play(string _path, Transform _parent, bool _loop, int _loopPlayCount)
    {
        var clip = Resources.Load<AudioClip>(_path);
        // 没有的音频跳过
        if (clip == null)
        {
            return;
        }
        var source = new GameObject(clip.name).AddComponent<AudioSource>();
        source.transform.SetParent(_parent);
        source.clip = clip;
        source.loop = _loop;
        source.volume = Rate;
        source.Play();
        // Stored as count minus one because this call is the first play: with _loopPlayCount 3,
        // UpdateLogic replays twice and then frees. A looping source keeps isPlaying true, so only
        // Stop frees it.
        m_kItems.Add(new AudioItem { m_kSource = source, m_iLeftPlayCount = _loopPlayCount - 1 });
    }

    /// <summary>
    /// 停止该名称的音频；名称为空时停止本通道全部音频
    /// </summary>
    public void Stop(string _name)
    {
        // Walks backwards because Free removes from the list, which keeps the indices still to
        // visit valid.
        for (int i = m_kItems.Count - 1; i >= 0; i--)
        {
            if (string.IsNullOrEmpty(_name) || m_kItems[i].m_kSource.clip.name == _name)
            {
                Free(i);
            }
        }
    }

    public void UpdateLogic()
    {
        for (int i = m_kItems.Count - 1; i >= 0; i--)
        {
            AudioItem item = m_kItems[i];
            if (item.m_kSource.isPlaying)
            {
                continue;
            }
            if (item.m_iLeftPlayCount > 0)
            {
                item.m_iLeftPlayCount--;
                item.m_kSource.Play();
            }
            else
            {
                Free(i);
            }
        }
    }

    public void UpdateRate()
    {
        foreach (AudioItem item in m_kItems)
        {
            item.m_kSource.volume = Rate;
        }
    }

    private void Free(int _index)
    {
        m_kItems[_index].m_kSource.Stop();
        Object.Destroy(m_kItems[_index].m_kSource.gameObject);
        m_kItems.RemoveAt(_index);
    }
}
