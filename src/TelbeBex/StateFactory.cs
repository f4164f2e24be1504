/*
 * Singleton registry that maps each game StateType to one shared state object. Initialize fills
 * the map, and Uninitialize empties it. Callers get states from FindStateByStateType, which
 * returns the same instance each time.
 */
using System.Collections.Generic;

namespace TelbeBex   // 有限状态机
{
    public class StateFactory : ASingleton<StateFactory>    //状态工厂类(生产状态用)，并存储了状态对应的状态码(枚举值)
    {
        private readonly Dictionary<StateType, StateBase> m_dicStateMap = new Dictionary<StateType, StateBase>();        //状态容器

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so Initialize must not run again before
        /// Uninitialize clears the map.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // 状态添加
            m_dicStateMap.Add(StateType.Game_Launcher, new LC_GameState_Launcher());
            m_dicStateMap.Add(StateType.Game_Ready, new LC_GameState_Ready());
            m_dicStateMap.Add(StateType.Game_Play, new LC_GameState_Play());
            m_dicStateMap.Add(StateType.Game_Pause, new LC_GameState_Pause());
            m_dicStateMap.Add(StateType.Game_GameOver, new LC_GameState_GameOver());
        }

        public override void Uninitialize()
        {
            base.Uninitialize();

            m_dicStateMap.Clear();
        }

        /// <summary>
        /// TryGetValue leaves kState null for an unregistered type, so callers must handle a null
        /// result.
        /// </summary>
        public StateBase FindStateByStateType(StateType _eStateType)
        {
            StateBase kState = null;
            m_dicStateMap.TryGetValue(_eStateType, out kState);
            return kState;
        }
    }
}
