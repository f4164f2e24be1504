/*
 * Dispatches component lifecycle calls to system objects found by reflection. ReflectAssembly
 * instantiates each non-abstract type that is marked with ObjectEventSystemAttribute and
 * implements IEventSystem, across the assemblies given to AddAssembly, and groups the instances by
 * the type that Type() returns. Awake runs the awake systems and queues the component. The next
 * Update runs its start systems and moves it to the running list, which Update, FixedUpdate and
 * LateUpdate walk, dropping disposed components.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace TelbeBex
{
    public enum AssemblyDLLType
    {
        Model,
    }

    /// <summary>
    /// 事件系统：反射程序集中标记了 [ObjectEventSystem] 的系统类，按组件类型分发 Awake/Start/Update/FixedUpdate/
    /// LateUpdate/OnDestroy。Awake 之后组件在下一次 Update 时 Start（仅一次），此后每帧驱动，直到它被释放。
    /// </summary>
    public class EventSystem : ASingleton<EventSystem>
    {
        private readonly Dictionary<AssemblyDLLType, Assembly> m_kAssemblies = new Dictionary<AssemblyDLLType, Assembly>();
        /// <summary>
        /// Keyed by exact runtime type, because Systems looks up GetType() only: systems registered
        /// for a base class never reach subclass components.
        /// </summary>
        private readonly Dictionary<Type, List<IEventSystem>> m_kSystems = new Dictionary<Type, List<IEventSystem>>();
        private readonly List<Component> m_kStarting = new List<Component>();
        private readonly List<Component> m_kRunning = new List<Component>();

        public void AddAssembly(AssemblyDLLType _type, Assembly _assembly)
        {
            m_kAssemblies[_type] = _assembly;
        }

        /// <summary>
        /// Clears and rebuilds the table, so call it after the last AddAssembly; each marked type
        /// needs a public parameterless constructor for Activator.CreateInstance.
        /// </summary>
        public void ReflectAssembly()
        {
            m_kSystems.Clear();
            foreach (Assembly assembly in m_kAssemblies.Values)
            {
                foreach (Type type in assembly.GetTypes())
                {
                    // Inherit is false, so the attribute must sit on the type itself.
                    if (type.IsAbstract || type.GetCustomAttributes(typeof(ObjectEventSystemAttribute), false).Length == 0)
                    {
                        continue;
                    }
                    // Marked types that do not implement IEventSystem become null here and are
                    // skipped.
                    var system = Activator.CreateInstance(type) as IEventSystem;
                    if (system == null)
                    {
                        continue;
                    }
                    List<IEventSystem> list;
                    if (!m_kSystems.TryGetValue(system.Type(), out list))
                    {
                        m_kSystems[system.Type()] = list = new List<IEventSystem>();
                    }
                    list.Add(system);
                }
            }
        }

        /// <summary>
        /// 组件自身类型上某一种的系统
        /// </summary>
        private List<T> Systems<T>(Component _component) where T : class
        {
            var found = new List<T>();
            List<IEventSystem> list;
            if (m_kSystems.TryGetValue(_component.GetType(), out list))
            {
                foreach (IEventSystem system in list)
                {
                    if (system is T t)
                    {
                        found.Add(t);
                    }
                }
            }
            return found;
        }

        public void Awake(Component _component)
        {
            foreach (IAwake system in Systems<IAwake>(_component))
            {
                system.Run(_component);
            }
            // Queued even when no awake system matched, so every awakened component still starts
            // and updates.
            m_kStarting.Add(_component);
        }

        /// <summary>
        /// Matches only IAwake systems with exactly these type arguments; awaking with one argument
        /// does not reach a parameterless IAwake.
        /// </summary>
        public void Awake<P1>(Component _component, P1 _p1)
        {
            foreach (IAwake<P1> system in Systems<IAwake<P1>>(_component))
            {
                system.Run(_component, _p1);
            }
            m_kStarting.Add(_component);
        }

        public void Awake<P1, P2>(Component _component, P1 _p1, P2 _p2)
        {
            foreach (IAwake<P1, P2> system in Systems<IAwake<P1, P2>>(_component))
            {
                system.Run(_component, _p1, _p2);
            }
            m_kStarting.Add(_component);
        }

        public void Awake<P1, P2, P3>(Component _component, P1 _p1, P2 _p2, P3 _p3)
        {
            foreach (IAwake<P1, P2, P3> system in Systems<IAwake<P1, P2, P3>>(_component))
            {
                system.Run(_component, _p1, _p2, _p3);
            }
            m_kStarting.Add(_component);
        }

        public void Update()
        {
            // Snapshot then clear, so components awakened by start or update systems during this
            // call start on the next Update.
            Component[] starting = m_kStarting.ToArray();
            m_kStarting.Clear();
            foreach (Component component in starting)
            {
                // A component disposed before its first Update never starts or updates.
                if (component.Disposed)
                {
                    continue;
                }
                foreach (IStartSystem system in Systems<IStartSystem>(component))
                {
                    system.Run(component);
                }
                m_kRunning.Add(component);
            }
            Run<IUpdateSystem>((_system, _component) => _system.Run(_component));
        }

        public void FixedUpdate()
        {
            Run<IFixedUpdateSystem>((_system, _component) => _system.Run(_component));
        }

        public void LateUpdate()
        {
            Run<ILateUpdateSystem>((_system, _component) => _system.Run(_component));
        }

        /// <summary>
        /// Leaves both lists alone; Run drops the component only once its Disposed is true.
        /// </summary>
        public void OnDestroy(Component _component)
        {
            foreach (IOnDestroySystem system in Systems<IOnDestroySystem>(_component))
            {
                system.Run(_component);
            }
        }

        private void Run<T>(Action<T, Component> _run) where T : class
        {
            // Iterating a copy keeps the walk valid if the running list changes inside a callback.
            m_kRunning.RemoveAll(_component => _component.Disposed);
            foreach (Component component in m_kRunning.ToArray())
            {
                foreach (T system in Systems<T>(component))
                {
                    // Checked per system, so once one system disposes the component, its remaining
                    // systems are skipped.
                    if (!component.Disposed)
                    {
                        _run(system, component);
                    }
                }
            }
        }
    }
}
