/*
 * Enumerates seven lifecycle phases, with Load as the default zero value.
 */
namespace TelbeBex
{
    public enum EventSystemType
    {
        Load,
        Awake,
        Start,
        OnDestroy,
        Update,
        FixedUpdate,
        LateUpdate,
    }
}
