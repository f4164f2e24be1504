/*
 * Hooks the object event system into GameStateMachineComponent. Awake passes on the initial
 * StateType, which reaches InitStateMachine. Start then starts the machine, and each fixed update
 * advances the current state.
 */
using FairyGUI;
using UnityEngine;

namespace TelbeBex
{
    [ObjectEventSystem]
    public class GameStateMachineComponentAwakeSystem : AAwake<GameStateMachineComponent,StateType>
    {
        /// <summary>
        /// The StateType given when the component is added becomes the argument for
        /// InitStateMachine.
        /// </summary>
        public override void Awake(GameStateMachineComponent self,StateType _eStateType)
        {
            self.Awake(_eStateType);
        }
    }

    [ObjectEventSystem]
    public class GameStateMachineComponentStartSystem : AStart<GameStateMachineComponent>
    {
        public override void Start(GameStateMachineComponent self)
        {
            self.Start();
        }
    }

    [ObjectEventSystem]
    public class GameStateMachineComponentFixedUpdateSystem : AFixedUpdate<GameStateMachineComponent>
    {
        public override void FixedUpdate(GameStateMachineComponent self)
        {
            self.FixedUpdate();
        }
    }
}
