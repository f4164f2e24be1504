namespace TelbeBex
{
    /// <summary>
    /// 状态基类：Init 在状态机初始化时执行一次，Start 在进入时，Process 每个逻辑帧，End 在离开时。
    /// Process 返回 Finish 时状态机切换到 m_eNextStateType。
    /// </summary>
    public abstract class StateBase
    {
        public StateType m_eNextStateType { get; protected set; }

        public StateStage m_eStateStage { get; set; } = StateStage.None;

        public virtual void Init()
        {
        }

        public virtual void Start()
        {
        }

        public virtual StateProcessResult Process()
        {
            return StateProcessResult.Hold;
        }

        public virtual void End()
        {
        }
    }
}
