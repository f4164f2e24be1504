/*
 * Game-level state machine with five states: Game_Launcher, Game_Ready, Game_Play, Game_Pause and
 * Game_GameOver. Awake registers and initialises the states, Start starts the machine with
 * StateType.None, and FixedUpdate runs the current state's logic. ChangeState can also remember
 * which state should follow once loading finishes.
 */
using TelbeBex;

namespace TelbeBex
{
    public class GameStateMachineComponent : StateMachineBase
    {
        public StateType m_eNextStateWhenLoadingFinish { get; set; }

        public void Awake(StateType _eStateType)
        {
            Log.Info("GameStateMachineComponent", $"游戏状态机组件挂载");

            // 初始化状态机
            InitStateMachine(_eStateType);
        }

        public void Start()
        {
            // 启动状态机
            StartMachine(StateType.None);
        }

        public void FixedUpdate()
        {
            UpdateLogic();
        }

        public void OnDestroy()
        {

        }

        public override void InitStateMachine(StateType _eStateType)
        {
            // The base initialisation runs first, before any state is added. InitAllState runs
            // only after all five states are registered.
            base.InitStateMachine(_eStateType);

            //添加状态节点
            AddState(StateType.Game_Launcher);
            AddState(StateType.Game_Ready);
            AddState(StateType.Game_Play);
            AddState(StateType.Game_Pause);
            AddState(StateType.Game_GameOver);

            //状态初始化
            InitAllState();

            Log.Info("游戏状态机", $"状态机初始化完成");
        }

        public override void Reset()
        {
            base.Reset();
            // Clears any pending after-loading state so a reset machine carries nothing over.
            m_eNextStateWhenLoadingFinish = StateType.None;
        }

        public override void StartMachine(StateType _eStateType = StateType.None)
        {
            Log.Info("游戏状态机", $"状态机启动...");
            base.StartMachine(_eStateType);
        }

        public void ChangeState(StateType _nextStateType, StateType _nextStateWhenLoadingFinishStateType = StateType.None)
        {
            // The pending after-loading state changes only when a value other than None is passed.
            // A plain ChangeState keeps any earlier pending value.
            if (_nextStateWhenLoadingFinishStateType != StateType.None)
            {
                m_eNextStateWhenLoadingFinish = _nextStateWhenLoadingFinishStateType;
            }
            // The switch is forced and happens immediately.
            ForcedToChangeState(_nextStateType);
        }
    }
}
