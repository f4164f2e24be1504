/*
 * Shared fixture and helpers for the game tests: the helpers step engine frames, wait on a
 * condition with a time limit, click buttons by path and reach fields by reflection.
 * Parallelization is off for the whole assembly, so tests take turns with one scene and its
 * singletons.
 */
using System;
using System.IO;
using System.Reflection;
using TelbeBex;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the game once, as the host does, with a fresh data folder and English.</summary>
public class GameFixture
{
    public GameFixture()
    {
        // Set before the scene is created so the stub's data folders and language read them; a new
        // folder per run means no saved preferences carry over.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid()));
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        Program.CreateGameScene();
        Seconds(0.2f);
    }

    public static GameStateMachineComponent Machine => World.Scene.GetComponent<GameStateMachineComponent>();

    public static GameStylesShoot Style => (GameStylesShoot)GameStylesManager.Instance.CurrentGameStyles;

    public static void Seconds(float _seconds)
    {
        // Runs Math.Round(_seconds / FrameTime) frames; with a frame time of 0.02 s, Seconds(0.5f)
        // would run 25.
        for (int i = 0; i < Math.Round(_seconds / Engine.FrameTime); i++) Engine.Frame();
    }

    public static void Until(Func<bool> _condition, float _maxSeconds = 60)
    {
        // Stops early once the condition holds; the final assert fails the test if it never did.
        for (int i = 0; i < _maxSeconds / Engine.FrameTime && !_condition(); i++) Engine.Frame();
        Assert.True(_condition());
    }

    public static GameObject Active(string _name) => GameObject.Find(_name);

    public static void Click(string _button) => GameObject.Find(_button).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

    public static T Field<T>(object _target, string _name) =>
        (T)_target.GetType().GetField(_name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(_target);

    public static void SetField(object _target, string _name, object _value) =>
        _target.GetType().GetField(_name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(_target, _value);
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}
