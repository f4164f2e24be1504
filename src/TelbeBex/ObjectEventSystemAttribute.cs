/*
 * Empty marker attribute for classes, usable more than once per class.
 */
using System;

namespace TelbeBex
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ObjectEventSystemAttribute : Attribute
    {
    }
}
