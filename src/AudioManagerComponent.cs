/*
 * Owns one AudioChannel for each value of AudioChannel.AudioChannelType and is the single entry
 * point for playing and stopping sounds. Awake builds the channels, and the event system's fixed
 * update drives each channel's UpdateLogic on every fixed step. When either volume ratio changes,
 * every channel is asked to refresh its volume. Play and stop requests are routed to the one
 * channel chosen by its enum value.
 */
using System.Collections.Generic;
using UnityEngine;
using TelbeBex;

/// <summary>
/// 音效系统挂载
/// </summary>
[ObjectEventSystem]
public class AudioManagerComponentAwakeSystem : AAwake<AudioManagerComponent>
{
    public override void Awake(AudioManagerComponent _self)
    {
        _self.Awake();
    }
}

/// <summary>
/// 音效系统
/// </summary>
[ObjectEventSystem]
public class AudioManagerComponentFixedUpdateSystem : AFixedUpdate<AudioManagerComponent>
{
    public override void FixedUpdate(AudioManagerComponent _self)
    {
        _self.FixedUpdate();
    }
}

/// <summary>
/// 音效系统
/// </summary>
public class AudioManagerComponent : Component
{
    #region 成员
    //----------------------------------------------------------------------------------------------
    public static string TGA = "音效管理";
    //背景音乐比率
    public float BGMRate { get; set; } = 1f;
    //音效比率
    public float SoundEffectRate { get; set; } = 1f;
    //音频通道结合
    private readonly Dictionary<int, AudioChannel> m_kdictionary = new Dictionary<int, AudioChannel>();


    public AudioManagerComponent() { }


    public void Awake()
    {
        Log.Info("AudioManagerComponent", "音效组件挂载");
        m_kdictionary.Clear();
        // Each enum value gets its own channel, keyed by its int value. Clearing first means a
        // second Awake rebuilds the set rather than keeping old channels.
        var _enumerator = System.Enum.GetValues(typeof(AudioChannel.AudioChannelType)).GetEnumerator();
        while (_enumerator.MoveNext())
        {
            m_kdictionary[(int)_enumerator.Current] = new AudioChannel((AudioChannel.AudioChannelType)_enumerator.Current);
        }
    }
    #endregion

    #region 音效控制
    //--------------------------------------------------

    /// <summary>
    /// 设置背景音乐音量
    /// </summary>
    /// <param name="_value">百分比，大小 0-1</param>
    public void SetBGMRate(float _value)
    {
        BGMRate = _value;
        // Each channel refreshes through its own UpdateRate after the stored ratio changes, so the
        // new volume takes effect right away rather than on the next play.
        UpdateRate();
    }

    /// <summary>
    /// 设置各种音效音量
    /// </summary>
    /// <param name="_value">百分比，大小 0-1</param>
    public void SetSoundEffectRate(float _value)
    {
        SoundEffectRate = _value;
        UpdateRate();
    }

    public void FixedUpdate()
    {
        var _enumerator = m_kdictionary.GetEnumerator();
        while (_enumerator.MoveNext())
        {
            // Called once per fixed step, so channel timing such as loop counting advances at the
            // fixed rate rather than the frame rate.
            _enumerator.Current.Value.UpdateLogic();
        }
    }

    public void UpdateRate()
    {
        var _enumerator = m_kdictionary.GetEnumerator();
        while (_enumerator.MoveNext())
        {
            _enumerator.Current.Value.UpdateRate();
        }
    }

    /// <summary>
    /// 开始播放音效
    /// </summary>
    public void PlayAudio(AudioChannel.AudioChannelType _audioChannelType, string _sourceAudioPath, bool _loop = false, int _loopPlayCount = 1)
    {
        // The indexer throws if Awake has not filled the dictionary yet. New sounds are parented
        // under the world manager's audio node transform.
        m_kdictionary[(int)_audioChannelType].Play(_sourceAudioPath
                                                , World.Scene.GetComponent<WorldManagerComponent>().m_kAudioNode.transform
                                                , _loop, _loopPlayCount);
    }

    /// <summary>
    /// 通道音效停止
    /// </summary>
    /// <param name="_sourceAudioName">音频名称</param>
    public void StopAudio(AudioChannel.AudioChannelType _audioChannelType, string _sourceAudioName = null)
    {
        // _sourceAudioName defaults to null; how null or a name limits the stop is decided by
        // AudioChannel.Stop.
        m_kdictionary[(int)_audioChannelType].Stop(_sourceAudioName);
    }

    /// <summary>
    /// 全通道停止
    /// </summary>
    public void StopAllAudio()
    {
        var _enumerator = m_kdictionary.GetEnumerator();
        while (_enumerator.MoveNext())
        {
            // Passes string.Empty instead of a name to each channel's Stop.
            _enumerator.Current.Value.Stop(string.Empty);
        }
    }

    //--------------------------------------------------
    #endregion

}
