namespace TelbeBex
{
    /// <summary>
    /// 框架对象的根基类
    /// </summary>
    public abstract class PObject
    {
    }
}
