/*
 * Forwards the framework's per-frame update event to GfxManagerComponent's own Update method.
 */
using TelbeBex;

[ObjectEventSystem]
public class GfxManagerComponentUpdateSystem : AUpdate<GfxManagerComponent>
{
    public override void Update(GfxManagerComponent _self)
    {
        _self.Update();
    }
}
