/*
 * Holds at most one component per type, created through ComponentFactory with this entity as
 * owner. AddComponent overwrites the map entry for that type, and GetComponent returns null when
 * the type is absent. Dispose runs each component's OnDestroy through EventSystem, disposes the
 * component, clears the map and finally disposes the entity itself.
 */
using System;
using System.Collections.Generic;

namespace TelbeBex
{
    /// <summary>
    /// 持有组件的实体，每种类型一个组件；释放时先对各组件执行 OnDestroy 再释放它们
    /// </summary>
    public class Entity : Component
    {
        private readonly Dictionary<Type, Component> m_kComponents = new Dictionary<Type, Component>();

        public K AddComponent<K>() where K : Component
        {
            K component = ComponentFactory.Instance.Create<K>(this);
            m_kComponents[typeof(K)] = component;
            return component;
        }

        public K AddComponent<K, P1>(P1 _p1) where K : Component
        {
            K component = ComponentFactory.Instance.Create<K, P1>(this, _p1);
            m_kComponents[typeof(K)] = component;
            return component;
        }

        public K GetComponent<K>() where K : Component
        {
            Component component;
            m_kComponents.TryGetValue(typeof(K), out component);
            // The key is the exact generic type used in AddComponent, so a component added as a
            // derived type is not found under its base type.
            return component as K;
        }

        public override void Dispose()
        {
            // Guards against repeat calls, so each component's OnDestroy runs only once.
            if (this.Disposed)
            {
                return;
            }
            foreach (Component component in m_kComponents.Values)
            {
                EventSystem.Instance.OnDestroy(component);
                component.Dispose();
            }
            m_kComponents.Clear();
            base.Dispose();
        }
    }
}
