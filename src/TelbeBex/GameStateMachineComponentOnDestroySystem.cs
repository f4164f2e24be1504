/*
 * Relays the framework's destroy event for GameStateMachineComponent to that component's own
 * OnDestroy method.
 */
using TelbeBex;

namespace TelbeBex
{
    [ObjectEventSystem]
    public class GameStateMachineComponentOnDestroySystem : AOnDestroy<GameStateMachineComponent>
    {
        public override void OnDestroy(GameStateMachineComponent self)
        {
            self.OnDestroy();
        }
    }
}
