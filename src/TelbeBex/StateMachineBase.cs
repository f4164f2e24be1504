/*
 * Keeps one StateBase per StateType and runs the current one each logic frame. Setup order is
 * InitStateMachine, AddState for each state, InitAllState, then StartMachine. UpdateLogic does
 * nothing until StartMachine has set the machine stage to Start. When Process returns Finish, the
 * machine ends the state and starts the one named by its m_eNextStateType. Reset ends the current
 * state and stops the machine.
 */
using System.Collections.Generic;

namespace TelbeBex
{
    /// <summary>
    /// 有限状态机组件：保存 AddState 加入的状态（由 StateFactory 提供），驱动当前状态的各阶段
    /// </summary>
    public class StateMachineBase : Component
    {
        private readonly Dictionary<StateType, StateBase> m_kStates = new Dictionary<StateType, StateBase>();

        private StateType m_eStartStateType = StateType.None;

        public StateMachineSateStage m_eMachineStage { get; private set; } = StateMachineSateStage.None;

        public StateType m_eCurrentStateType { get; private set; } = StateType.None;

        public virtual void InitStateMachine(StateType _eStateType)
        {
            m_kStates.Clear();
            m_eStartStateType = _eStateType;
        }

        public void AddState(StateType _eStateType)
        {
            // Adding the same type again replaces the earlier instance.
            m_kStates[_eStateType] = StateFactory.Instance.FindStateByStateType(_eStateType);
        }

        public void InitAllState()
        {
            foreach (StateBase state in m_kStates.Values)
            {
                state.Init();
                state.m_eStateStage = StateStage.Init;
            }
            m_eMachineStage = StateMachineSateStage.Init;
        }

        /// <summary>
        /// None 表示从 InitStateMachine 指定的状态开始
        /// </summary>
        public virtual void StartMachine(StateType _eStateType)
        {
            m_eMachineStage = StateMachineSateStage.Start;
            // Example: after InitStateMachine(A), StartMachine(None) enters A, while
            // StartMachine(B) enters B.
            ForcedToChangeState(_eStateType != StateType.None ? _eStateType : m_eStartStateType);
        }

        public virtual void Reset()
        {
            StateBase current;
            if (m_kStates.TryGetValue(m_eCurrentStateType, out current))
            {
                current.End();
                current.m_eStateStage = StateStage.End;
            }
            m_eCurrentStateType = StateType.None;
            m_eMachineStage = StateMachineSateStage.End;
        }

        /// <summary>
        /// 立即结束当前状态并进入新状态
        /// </summary>
        public void ForcedToChangeState(StateType _eStateType)
        {
            StateBase current;
            if (m_kStates.TryGetValue(m_eCurrentStateType, out current))
            {
                current.End();
                current.m_eStateStage = StateStage.End;
            }
            Log.Info("状态机", $"{m_eCurrentStateType} -> {_eStateType}");
            // The current type changes even when no state was added for it; UpdateLogic then idles
            // until ForcedToChangeState is called again.
            m_eCurrentStateType = _eStateType;
            StateBase next;
            if (m_kStates.TryGetValue(_eStateType, out next))
            {
                next.m_eStateStage = StateStage.Start;
                next.Start();
                next.m_eStateStage = StateStage.Process;
            }
        }

        public override void UpdateLogic()
        {
            StateBase current;
            if (m_eMachineStage != StateMachineSateStage.Start || !m_kStates.TryGetValue(m_eCurrentStateType, out current))
            {
                return;
            }
            // Hold keeps the state. Finish switches within this frame, so the next state's Start
            // runs now and its Process runs on the next UpdateLogic.
            if (current.Process() == StateProcessResult.Finish)
            {
                ForcedToChangeState(current.m_eNextStateType);
            }
        }
    }
}
