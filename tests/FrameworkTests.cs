/*
 * Tests the object event system without the game scene. Probe records each lifecycle call made on
 * it, and there is one system class per lifecycle hook and per Awake argument count to write into
 * that record. Reflected builds a fresh EventSystem over this test assembly, so those tests get
 * their own dispatch. The entity test uses the shared EventSystem.Instance instead and then
 * reflects the game's App assembly into it again. Ticked counts the UpdateLogic calls World makes
 * on singletons.
 */
using System.Collections.Generic;
using TelbeBex;
using Xunit;

public class Probe : Component
{
    /// <summary>
    /// Each system below appends a line here, so tests can compare the whole call order.
    /// </summary>
    public readonly List<string> Calls = new List<string>();
}

[ObjectEventSystem]
public class ProbeAwake0 : AAwake<Probe> { public override void Awake(Probe self) => self.Calls.Add("Awake"); }
[ObjectEventSystem]
public class ProbeAwake1 : AAwake<Probe, int> { public override void Awake(Probe self, int a) => self.Calls.Add("Awake " + a); }
[ObjectEventSystem]
public class ProbeAwake2 : AAwake<Probe, int, string> { public override void Awake(Probe self, int a, string b) => self.Calls.Add($"Awake {a} {b}"); }
[ObjectEventSystem]
public class ProbeAwake3 : AAwake<Probe, int, string, bool> { public override void Awake(Probe self, int a, string b, bool c) => self.Calls.Add($"Awake {a} {b} {c}"); }
[ObjectEventSystem]
public class ProbeStart : AStart<Probe> { public override void Start(Probe self) => self.Calls.Add("Start"); }
[ObjectEventSystem]
public class ProbeUpdate : AUpdate<Probe> { public override void Update(Probe self) => self.Calls.Add("Update"); }
[ObjectEventSystem]
public class ProbeFixedUpdate : AFixedUpdate<Probe> { public override void FixedUpdate(Probe self) => self.Calls.Add("FixedUpdate"); }
[ObjectEventSystem]
public class ProbeOnDestroy : AOnDestroy<Probe> { public override void OnDestroy(Probe self) => self.Calls.Add("OnDestroy"); }

/// <summary>
/// The first read of Instance creates it, and after that World.UpdateLogic ticks it.
/// </summary>
public class Ticked : ASingleton<Ticked>
{
    public int Count;

    public override void UpdateLogic() => Count++;
}

public class FrameworkTests
{
    private static EventSystem Reflected()
    {
        var events = new EventSystem();
        // Registered as the Model assembly so that reflection finds the Probe systems marked
        // ObjectEventSystem.
        events.AddAssembly(AssemblyDLLType.Model, typeof(Probe).Assembly);
        events.ReflectAssembly();
        return events;
    }

    [Fact]
    public void AwakeRunsTheSystemOfTheSameArgumentCount()
    {
        EventSystem events = Reflected();
        var probes = new[] { new Probe(), new Probe(), new Probe(), new Probe() };
        // Each Awake overload picks the system whose extra type parameters match its arguments, so
        // each probe logs exactly one line.
        events.Awake(probes[0]);
        events.Awake(probes[1], 1);
        events.Awake(probes[2], 1, "b");
        events.Awake(probes[3], 1, "b", true);
        Assert.Equal(new[] { "Awake" }, probes[0].Calls);
        Assert.Equal(new[] { "Awake 1" }, probes[1].Calls);
        Assert.Equal(new[] { "Awake 1 b" }, probes[2].Calls);
        Assert.Equal(new[] { "Awake 1 b True" }, probes[3].Calls);
    }

    [Fact]
    public void StartRunsOnceOnTheNextUpdateAndNothingTicksAfterDispose()
    {
        EventSystem events = Reflected();
        var probe = new Probe();
        events.Awake(probe);
        // The first FixedUpdate comes before any Update and adds nothing; Start runs at the first
        // Update, just ahead of that Update, and only once.
        events.FixedUpdate();
        events.Update();
        events.FixedUpdate();
        events.Update();
        Assert.Equal(new[] { "Awake", "Start", "Update", "FixedUpdate", "Update" }, probe.Calls);
        // After Dispose neither tick adds a call, so the count stays at the five recorded.
        probe.Dispose();
        events.Update();
        events.FixedUpdate();
        Assert.Equal(5, probe.Calls.Count);
    }

    [Fact]
    public void EntityRunsOnDestroyForItsComponentsWhenDisposed()
    {
        EventSystem.Instance.AddAssembly(AssemblyDLLType.Model, typeof(Probe).Assembly);
        EventSystem.Instance.ReflectAssembly();
        var entity = new Entity();
        // AddComponent with an int runs the one-argument Awake, giving "Awake 7".
        Probe probe = entity.AddComponent<Probe, int>(7);
        Assert.Same(probe, entity.GetComponent<Probe>());
        Assert.Same(entity, probe.Entity);
        entity.Dispose();
        Assert.Equal(new[] { "Awake 7", "OnDestroy" }, probe.Calls);
        Assert.True(probe.Disposed);
        // Puts the game's assembly back under Model in the shared instance and reflects it for the
        // tests that follow.
        EventSystem.Instance.AddAssembly(AssemblyDLLType.Model, typeof(App).Assembly);
        EventSystem.Instance.ReflectAssembly();
    }

    [Fact]
    public void WorldUpdateLogicTicksEverySingletonCreated()
    {
        // Reading Count first creates the singleton, so both ticks reach it.
        int before = Ticked.Instance.Count;
        World.UpdateLogic();
        World.UpdateLogic();
        Assert.Equal(before + 2, Ticked.Instance.Count);
    }
}
