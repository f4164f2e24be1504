/*
 * Writes a message to the Unity console, prefixed with its tag in square brackets.
 */
namespace TelbeBex
{
    /// <summary>
    /// 日志输出
    /// </summary>
    public static class Log
    {
        public static void Info(string _tag, string _message)
        {
            UnityEngine.Debug.Log($"[{_tag}] {_message}");
        }
    }
}
