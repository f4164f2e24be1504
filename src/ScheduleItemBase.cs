/*
 * Each subclass instance adds itself to a static list when constructed. UpdateAll passes the same
 * delta to every item in creation order, and it also reaches items created during that pass
 * because Count is re-read.
 */
using System.Collections.Generic;

/// <summary>
/// 计划任务基类：创建即登记，此后由 TimeComponent 每帧调用 Update(dt)
/// </summary>
public abstract class ScheduleItemBase
{
    private static readonly List<ScheduleItemBase> m_kItems = new List<ScheduleItemBase>();

    protected ScheduleItemBase()
    {
        m_kItems.Add(this);
    }

    public abstract void Update(float dt);

    public static void UpdateAll(float _dt)
    {
        for (int i = 0; i < m_kItems.Count; i++)
        {
            m_kItems[i].Update(_dt);
        }
    }
}
