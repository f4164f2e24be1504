/*
 * Plain, non-MonoBehaviour singletons with virtual Initialize, Uninitialize and UpdateLogic hooks
 * for subclasses to override.
 */
namespace TelbeBex
{
    /// <summary>
    /// 单例基类：首次访问时创建，先赋值 Instance 再调用 Initialize，所以 Initialize 中访问 Instance 拿到的是同一个对象。
    /// 创建后由 World.UpdateLogic 每个逻辑帧驱动 UpdateLogic。
    /// </summary>
    public abstract class ASingleton<T> : ISingleton where T : ASingleton<T>, new()
    {
        private static T m_kInstance;

        public static T Instance
        {
            get
            {
                if (m_kInstance == null)
                {
                    m_kInstance = new T();
                    // The delegate is bound to this instance, so World calls the subclass override
                    // of UpdateLogic. Because registration comes before Initialize, it stays in
                    // place even if Initialize throws.
                    World.AddSingleton(m_kInstance.UpdateLogic);
                    m_kInstance.Initialize();
                }
                return m_kInstance;
            }
        }

        public virtual void Initialize()
        {
        }

        public virtual void Uninitialize()
        {
        }

        public virtual void UpdateLogic()
        {
        }
    }
}
