/*
 * Keeps a static listener list per message type for each payload type T, so ObserverHelper<int>
 * and ObserverHelper<string> never share listeners. SendMessage calls a type's listeners in the
 * order they were added, and a type with no listeners is ignored.
 */
using System;
using System.Collections.Generic;

public enum MessageMonitorType
{
    RefreshGrade,
}

public class MessageArgs<T> : EventArgs
{
    public T m_kData;

    public MessageArgs(T _data)
    {
        m_kData = _data;
    }
}

/// <summary>
/// 消息观察者：按消息类型登记监听，发送时依次通知
/// </summary>
public static class ObserverHelper<T>
{
    private static readonly Dictionary<MessageMonitorType, List<Action<object, MessageArgs<T>>>> m_kListeners = new Dictionary<MessageMonitorType, List<Action<object, MessageArgs<T>>>>();

    public static void AddListener(MessageMonitorType _type, Action<object, MessageArgs<T>> _listener)
    {
        List<Action<object, MessageArgs<T>>> list;
        if (!m_kListeners.TryGetValue(_type, out list))
        {
            m_kListeners[_type] = list = new List<Action<object, MessageArgs<T>>>();
        }
        list.Add(_listener);
    }

    public static void SendMessage(MessageMonitorType _type, object _sender, MessageArgs<T> _args)
    {
        List<Action<object, MessageArgs<T>>> list;
        if (m_kListeners.TryGetValue(_type, out list))
        {
            // Iterates a copy so a listener may add listeners during the send; the new ones are
            // first called on the next send.
            foreach (var listener in list.ToArray())
            {
                listener(_sender, _args);
            }
        }
    }
}
