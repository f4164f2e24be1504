/*
 * Awake stores the last object of type T to wake as Instance. When there is none, the getter adds
 * T to a new GameObject named after T. This relies on AddComponent calling Awake immediately, so
 * m_kInstance is set before it is returned, and subclasses that override Awake must call the base.
 */
using UnityEngine;

namespace TelbeBex
{
    /// <summary>
    /// MonoBehaviour 单例：场景里已有的对象在 Awake 时成为 Instance，否则首次访问时新建一个同名 GameObject。
    /// </summary>
    public abstract class AMonoSingleton<T> : MonoBehaviour where T : AMonoSingleton<T>
    {
        private static T m_kInstance;

        public static T Instance
        {
            get
            {
                if (m_kInstance == null)
                {
                    new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return m_kInstance;
            }
        }

        protected virtual void Awake()
        {
            m_kInstance = (T)this;
        }
    }
}
