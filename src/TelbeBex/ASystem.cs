/*
 * Typed bases for the Start, Update, FixedUpdate and OnDestroy systems. Each reports its component
 * type through Type, and in Run it casts the incoming object to T before calling its abstract
 * handler, so a subclass only writes the typed method.
 */
using System;

namespace TelbeBex
{
    /// <summary>
    /// Start 系统基类：组件 Awake 后的下一次 Update 时执行一次
    /// </summary>
    public abstract class AStart<T> : IStartSystem
    {
        public Type Type()
        {
            return typeof(T);
        }

        public void Run(object _o)
        {
            this.Start((T)_o);
        }

        public abstract void Start(T self);
    }

    public abstract class AUpdate<T> : IUpdateSystem
    {
        public Type Type()
        {
            return typeof(T);
        }

        /// <summary>
        /// An object that is not a T makes this cast throw InvalidCastException rather than being
        /// skipped.
        /// </summary>
        public void Run(object _o)
        {
            this.Update((T)_o);
        }

        public abstract void Update(T self);
    }

    public abstract class AFixedUpdate<T> : IFixedUpdateSystem
    {
        public Type Type()
        {
            return typeof(T);
        }

        public void Run(object _o)
        {
            this.FixedUpdate((T)_o);
        }

        public abstract void FixedUpdate(T self);
    }

    public abstract class AOnDestroy<T> : IOnDestroySystem
    {
        public Type Type()
        {
            return typeof(T);
        }

        public void Run(object _o)
        {
            this.OnDestroy((T)_o);
        }

        public abstract void OnDestroy(T self);
    }
}
