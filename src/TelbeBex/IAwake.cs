/*
 * Declares awake callbacks that receive a target object plus zero to three typed arguments, with
 * one interface for each argument count.
 */
using UnityEngine;

namespace TelbeBex
{
    public interface IAwake
    {
        void Run(object o);
    }

    public interface IAwake<A>
    {
        void Run(object o, A a);
    }

    public interface IAwake<A, B>
    {
        void Run(object o, A a, B b);
    }

    public interface IAwake<A, B, C>
    {
        void Run(object o, A a, B b, C c);
    }
}
