/*
 * Forwards the framework's awake event for GfxManagerComponent to its own Awake method.
 */
using TelbeBex;

[ObjectEventSystem]
public class GfxManagerComponentAwakeSystem : AAwake<GfxManagerComponent>
{
    public override void Awake(GfxManagerComponent _self)
    {
        _self.Awake();
    }
}
