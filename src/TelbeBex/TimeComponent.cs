/*
 * TimeComponentUpdateSystem, found by EventSystem through its attribute, forwards each frame
 * update to TimeComponent.Update, which passes Unity's frame delta time to
 * ScheduleItemBase.UpdateAll.
 */
using UnityEngine;

namespace TelbeBex
{
    [ObjectEventSystem]
    public class TimeComponentUpdateSystem : AUpdate<TimeComponent>
    {
        public override void Update(TimeComponent self)
        {
            self.Update();
        }
    }

    /// <summary>
    /// 时间组件：每帧驱动所有计划任务（ScheduleItemBase）
    /// </summary>
    public class TimeComponent : Component
    {
        public void Awake()
        {
            Log.Info("TimeComponent", "时间组件挂载");
        }

        public void Update()
        {
            ScheduleItemBase.UpdateAll(Time.deltaTime);
        }
    }
}
