/*
 * Posted callbacks wait in a thread-safe queue and run when Update is called, so work posted from
 * any thread runs on the thread that calls Update.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace TelbeBex
{
    /// <summary>
    /// 单线程同步上下文：投递的回调排队，在主线程的 Update 中执行
    /// </summary>
    public class OneThreadSynchronizationContext : SynchronizationContext
    {
        private readonly ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>> m_kQueue = new ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>>();

        public void Update()
        {
            // Drains until empty, so callbacks posted while draining also run in the same call.
            while (m_kQueue.TryDequeue(out KeyValuePair<SendOrPostCallback, object> _item))
            {
                _item.Key(_item.Value);
            }
        }

        public override void Post(SendOrPostCallback _callback, object _state)
        {
            m_kQueue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(_callback, _state));
        }
    }
}
