/*
 * Typed bases for Awake systems with zero to three extra arguments. Type reports the component
 * type the system handles. Run takes the component as an object, casts it to T and forwards it to
 * the abstract Awake, so the wrong component type throws InvalidCastException.
 */
using System;

namespace TelbeBex
{
    /// <summary>
    /// Awake 系统基类，参数个数与 ComponentFactory.Create 传入的一致
    /// </summary>
    public abstract class AAwake<T> : IEventSystem, IAwake
    {
        public Type Type()
        {
            return typeof(T);
        }

        public void Run(object _o)
        {
            this.Awake((T)_o);
        }

        public abstract void Awake(T self);
    }

    public abstract class AAwake<T, A> : IEventSystem, IAwake<A>
    {
        public Type Type()
        {
            return typeof(T);
        }

        /// <summary>
        /// The extra arguments keep their types through Run, so only the component needs a cast;
        /// callers must pass exactly A and B.
        /// </summary>
        public void Run(object _o, A _a)
        {
            this.Awake((T)_o, _a);
        }

        public abstract void Awake(T self, A a);
    }

    public abstract class AAwake<T, A, B> : IEventSystem, IAwake<A, B>
    {
        public Type Type()
        {
            return typeof(T);
        }

        public void Run(object _o, A _a, B _b)
        {
            this.Awake((T)_o, _a, _b);
        }

        public abstract void Awake(T self, A a, B b);
    }

    public abstract class AAwake<T, A, B, C> : IEventSystem, IAwake<A, B, C>
    {
        public Type Type()
        {
            return typeof(T);
        }

        public void Run(object _o, A _a, B _b, C _c)
        {
            this.Awake((T)_o, _a, _b, _c);
        }

        public abstract void Awake(T self, A a, B b, C c);
    }
}
