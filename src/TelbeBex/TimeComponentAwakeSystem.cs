/*
 * Forwards the framework's awake event for TimeComponent to that component's own Awake method.
 */
using TelbeBex;

namespace TelbeBex
{
    [ObjectEventSystem]
    public class TimeComponentAwakeSystem : AAwake<TimeComponent>
    {
        public override void Awake(TimeComponent self)
        {
            self.Awake();
        }
    }
}
