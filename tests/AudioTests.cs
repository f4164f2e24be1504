/*
 * Checks the audio manager's channels on the shared game: each sound gets an AudioSource child
 * under the world's audio node, its volume follows its channel's rate, and stopping or finishing a
 * sound removes that child. The constructor waits for a round, pauses it so that only the sounds a
 * test plays are present, stops everything and resets both rates to 1. Dispose resumes the round
 * for the next test. Stops and frees take effect over frames, so each check runs after a Seconds
 * step.
 */
using System.Collections.Generic;
using System.Linq;
using TelbeBex;
using UnityEngine;
using Xunit;
using static GameFixture;

/// <summary>Runs with the round paused, so that only these sounds play.</summary>
[Collection("game")]
public class AudioTests : System.IDisposable
{
    /// <summary>
    /// Read from World.Scene by the field initializer, which runs before the constructor body waits
    /// for the round.
    /// </summary>
    private readonly AudioManagerComponent m_kAudio = World.Scene.GetComponent<AudioManagerComponent>();

    public AudioTests(GameFixture _fixture)
    {
        Until(() => Machine.m_eCurrentStateType == StateType.Game_Play);
        Machine.ChangeState(StateType.Game_Pause);
        m_kAudio.StopAllAudio();
        m_kAudio.SetBGMRate(1);
        m_kAudio.SetSoundEffectRate(1);
        // Gives the stopped sources time to leave the audio node.
        Seconds(0.02f);
    }

    public void Dispose() => Machine.ChangeState(StateType.Game_Play);

    private static List<AudioSource> Sources()
    {
        var sources = new List<AudioSource>();
        foreach (Transform child in World.Scene.GetComponent<WorldManagerComponent>().m_kAudioNode.transform)
        {
            sources.Add(child.GetComponent<AudioSource>());
        }
        return sources;
    }

    private static string[] Names() => Sources().Select(_source => _source.clip.name).ToArray();

    [Fact]
    public void EachChannelPlaysUnderTheAudioNodeAtItsRate()
    {
        m_kAudio.SetBGMRate(0.5f);
        m_kAudio.SetSoundEffectRate(0.25f);
        m_kAudio.PlayAudio(AudioChannel.AudioChannelType.BGM, "GameAssets/Audio/themeA", true);
        m_kAudio.PlayAudio(AudioChannel.AudioChannelType.FightSound, "GameAssets/Audio/pop");
        m_kAudio.PlayAudio(AudioChannel.AudioChannelType.FightSound, "GameAssets/Audio/combo99");
        AudioSource bgm = Sources().Single(_source => _source.clip.name == "themeA");
        AudioSource effect = Sources().Single(_source => _source.clip.name == "pop");
        Assert.Equal(2, Sources().Count);
        Assert.True(bgm.isPlaying && bgm.loop);
        // A source's volume equals its channel rate, since both rates were set before playing.
        Assert.Equal(0.5f, bgm.volume);
        Assert.Equal(0.25f, effect.volume);
        m_kAudio.SetBGMRate(0.8f);
        // Changing the BGM rate updates the playing BGM source at once and leaves the effect's
        // volume alone.
        Assert.Equal(0.8f, bgm.volume);
        Assert.Equal(0.25f, effect.volume);
    }

    [Fact]
    public void StopTakesANameAChannelOrEverything()
    {
        m_kAudio.PlayAudio(AudioChannel.AudioChannelType.BGM, "GameAssets/Audio/themeA", true);
        m_kAudio.PlayAudio(AudioChannel.AudioChannelType.BGM, "GameAssets/Audio/themeB", true);
        m_kAudio.PlayAudio(AudioChannel.AudioChannelType.FightSound, "GameAssets/Audio/pop", true);
        m_kAudio.StopAudio(AudioChannel.AudioChannelType.BGM, "themeA");
        Seconds(0.02f);
        // Stopping by name removes only themeA; the rest keep their play order.
        Assert.Equal(new[] { "themeB", "pop" }, Names());
        m_kAudio.StopAudio(AudioChannel.AudioChannelType.BGM);
        Seconds(0.02f);
        Assert.Equal(new[] { "pop" }, Names());
        m_kAudio.StopAllAudio();
        Seconds(0.02f);
        Assert.Empty(Names());
    }

    [Fact]
    public void FinishedSoundIsFreedAfterItsPlayCount()
    {
        m_kAudio.PlayAudio(AudioChannel.AudioChannelType.FightSound, "GameAssets/Audio/pop");
        // shot01 is asked for two plays; pop gets the default.
        m_kAudio.PlayAudio(AudioChannel.AudioChannelType.FightSound, "GameAssets/Audio/shot01", false, 2);
        m_kAudio.PlayAudio(AudioChannel.AudioChannelType.BGM, "GameAssets/Audio/themeC", true);
        Seconds(1.1f);
        // After 1.1 s pop, played once, has been freed while shot01 remains; a second later shot01
        // is gone too, and only the looping themeC stays.
        Assert.Equal(new[] { "shot01", "themeC" }, Names());
        Seconds(1);
        Assert.Equal(new[] { "themeC" }, Names());
    }
}
