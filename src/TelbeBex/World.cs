/*
 * Holds the root Scene entity, which is null until Init runs. It also holds the singleton logic
 * callbacks that UpdateLogic runs in the order they were added.
 */
using System;
using System.Collections.Generic;

namespace TelbeBex
{
    /// <summary>
    /// 游戏世界：根实体 Scene，以及驱动所有已创建单例的逻辑帧
    /// </summary>
    public static class World
    {
        private static readonly List<Action> m_kSingletonUpdates = new List<Action>();

        public static Entity Scene { get; private set; }

        public static void Init()
        {
            Scene = new Entity();
        }

        public static void AddSingleton(Action _updateLogic)
        {
            m_kSingletonUpdates.Add(_updateLogic);
        }

        /// <summary>
        /// 单例在本帧中新建时也会在本帧被驱动
        /// </summary>
        public static void UpdateLogic()
        {
            // Count is reread each iteration, which is how a singleton added during the loop still
            // runs in this call.
            for (int i = 0; i < m_kSingletonUpdates.Count; i++)
            {
                m_kSingletonUpdates[i]();
            }
        }
    }
}
