/*
 * Defines a base system contract that reports a Type, and one sub-interface for each phase except
 * Awake. Each sub-interface runs against a passed object. Awake callbacks are declared separately,
 * through the generic IAwake interfaces.
 */
using System;

namespace TelbeBex
{
    public interface IEventSystem
    {
        /// <summary>
        /// Every phase interface below inherits this, so each implementing system reports a Type
        /// besides its Run method.
        /// </summary>
        Type Type();
    }
    
    public interface ILoadSystem : IEventSystem
    {
        void Run(object _o);
    }
    
    public interface IStartSystem : IEventSystem
    {
        void Run(object _o);
    }
    
    public interface IOnDestroySystem : IEventSystem
    {
        void Run(object _o);
    }
    
    public interface IUpdateSystem : IEventSystem
    {
        void Run(object _o);
    }
    
    public interface IFixedUpdateSystem : IEventSystem
    {
        void Run(object _o);
    }
    
    public interface ILateUpdateSystem : IEventSystem
    {
        void Run(object _o);
    }
}
