using TelbeBex;

/// <summary>
/// 场景中的逻辑对象：唯一 ID 与类型（类型值与 CharType 表的 ID、Type 一致）
/// </summary>
public class LogicObject : Component
{
    public uint m_uID;

    public LogicalObjectType m_eLogicalObjectType;

    public enum LogicalObjectType
    {
        None,
        Red,
        Blue,
        Yellow,
        Bomb,
        Colorful,
        SlowDown,
    }
}
