/*
 * Plays the booted game through its round: what App sets up at boot, saving preferences through
 * PlayerPrefsComponent, pausing and resuming the snake chain and the shooter, and how UI views are
 * cached or destroyed. The constructor waits until the state machine is in Game_Play, so each test
 * starts in a running round.
 */
using System.Collections.Generic;
using TelbeBex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameFixture;

[Collection("game")]
public class GameFlowTests
{
    public GameFlowTests(GameFixture _fixture)
    {
        Until(() => Machine.m_eCurrentStateType == StateType.Game_Play);
    }

    [Fact]
    public void AppBootsWithItsComponentsIntoARound()
    {
        Assert.Same(Object.FindObjectsOfType<App>()[0], App.Instance);
        Assert.NotNull(World.Scene.GetComponent<TimeComponent>());
        Assert.NotNull(World.Scene.GetComponent<SceneManagerComponent>());
        Assert.NotNull(World.Scene.GetComponent<AudioManagerComponent>());
        Assert.NotNull(World.Scene.GetComponent<GfxManagerComponent>());
        Assert.NotNull(World.Scene.GetComponent<PlayerPrefsComponent>());
        Assert.Same(App.Instance.transform, World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform.parent);
        Assert.Equal("GameMap", Style.m_kMapName);
        Assert.Equal(1, PlayerPrefs.GetInt("shengying"));
        Assert.Equal(11111, PlayerPrefs.GetInt("yingshi"));
        Assert.NotNull(Active("UI_Play/Pause"));
    }

    [Fact]
    public void PlayerPrefsComponentRoundTripsEachKind()
    {
        var prefs = World.Scene.GetComponent<PlayerPrefsComponent>();
        prefs.Save("i", 3);
        prefs.Save("f", 1.5f);
        prefs.Save("s", "text");
        // A value that is not an int, float or string is saved as an object and read back with
        // GetObject; a key never saved gives null.
        prefs.Save("o", new Dictionary<string, int> { ["a"] = 2 });
        Assert.Equal(3, prefs.GetInt("i"));
        Assert.Equal(1.5f, prefs.GetFloat("f"));
        Assert.Equal("text", prefs.GetString("s"));
        Assert.Equal(2, prefs.GetObject<Dictionary<string, int>>("o")["a"]);
        Assert.Null(prefs.GetObject<Dictionary<string, int>>("missing"));
    }

    [Fact]
    public void PauseStopsTheChainAndTheShooterAndResumeRestartsThem()
    {
        // Half a second lets the chain start moving before its head's progress is read.
        Seconds(0.5f);
        var head = Field<List<LC_BallContrller>>(Style, "mSnakeSegment")[0];
        Click("UI_Play/Pause");
        Assert.Equal(StateType.Game_Pause, Machine.m_eCurrentStateType);
        float index = head.processIndex;
        // A click in screen pixels, low on the 720 by 1280 screen; while the game is paused it
        // must fire no ball.
        Program.Run("click 360 1100");
        Seconds(1);
        Assert.Equal(index, head.processIndex);
        Assert.Empty(Field<List<LC_FireBallController>>(Style, "mActiveBallQueue"));
        Click("UI_Play/Pause");
        Assert.Equal(StateType.Game_Play, Machine.m_eCurrentStateType);
        Seconds(0.5f);
        // After resuming, the head advances again and the same click fires exactly one ball.
        Assert.True(head.processIndex > index);
        Program.Run("click 360 1100");
        Assert.Single(Field<List<LC_FireBallController>>(Style, "mActiveBallQueue"));
    }

    [Fact]
    public void ViewIsCachedAndHiddenWhileAComponentIsDestroyed()
    {
        var view = ComponentFactory.Instance.Create<UI_YSController>();
        view.Create();
        GameObject shown = view.m_kUI.gameObject;
        Assert.True(shown.activeInHierarchy);
        // LoadView returns the cached view for this path, not a new one.
        Assert.Same(view.m_kUI, UI_Manager.Instance.LoadView("UI/UI_YS"));
        shown.transform.Find("OK").GetComponent<Button>().onClick.Invoke();
        Assert.True(view.Disposed);
        // Disposing the controller hides the cached view rather than destroying it.
        Assert.False(shown.activeSelf);

        // Create(true) builds a separate copy, which Dispose destroys; after the step, no UI_YS is
        // found by name and the copy is gone from SceneObjects.
        var part = ComponentFactory.Instance.Create<UI_YSController>().Create(true);
        Assert.NotSame(view.m_kUI, part.m_kUI);
        GameObject partObject = part.m_kUI.gameObject;
        part.Dispose();
        Seconds(0.02f);
        Assert.Null(GameObject.Find("UI_YS"));
        Assert.DoesNotContain(partObject, Engine.SceneObjects);
    }
}
