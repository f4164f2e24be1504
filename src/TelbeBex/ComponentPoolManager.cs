/*
 * Fetch creates a new component of the given type through its public parameterless constructor,
 * and Fetch<T> casts that result to T.
 */
using System;

namespace TelbeBex
{
    /// <summary>
    /// 组件的取出处。组件释放后 InstanceId 为 Guid.Empty 且不可恢复，所以每次取出的都是新实例。
    /// </summary>
    public class ComponentPoolManager : ASingleton<ComponentPoolManager>
    {
        public Component Fetch(Type _type)
        {
            return (Component)Activator.CreateInstance(_type);
        }

        public T Fetch<T>() where T : Component
        {
            return (T)Fetch(typeof(T));
        }
    }
}
