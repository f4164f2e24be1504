// Stands in for the Unity engine (UnityEngine): the player loop that runs frames, messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The frame loop that the host drives. A frame is 0.02 s with one FixedUpdate pass; its order is Start,
    /// FixedUpdate, Update, finished async operations and coroutines, LateUpdate, then destroys.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<Coroutine> s_kCoroutines = new List<Coroutine>();
        private static readonly List<AsyncOperation> s_kOperations = new List<AsyncOperation>();
        private static readonly List<Object> s_kDestroyed = new List<Object>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_kMessages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        /// <summary>Every object in the scene, for the host's look command.</summary>
        public static GameObject[] SceneObjects => Objects.ToArray();

        public static void Frame()
        {
            Time.frameCount++;
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.m_bStarted || !b.isActiveAndEnabled) continue;
                b.m_bStarted = true;
                Send(b, "Start");
            }
            SendAll("FixedUpdate");
            SendAll("Update");
            AsyncOperation[] finished = s_kOperations.ToArray();
            s_kOperations.Clear();
            foreach (AsyncOperation op in finished) op.Complete();
            foreach (Coroutine c in s_kCoroutines.ToArray()) Resume(c);
            s_kCoroutines.RemoveAll(c => c.m_bDone);
            SendAll("LateUpdate");
            Input.EndFrame();
            FlushDestroyed();
        }

        public static void Quit() => SendAll("OnApplicationQuit");

        private static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in Objects.ToArray())
            {
                foreach (Behaviour c in go.m_kComponents.ToArray())
                {
                    if (c is MonoBehaviour m) list.Add(m);
                }
            }
            return list;
        }

        private static void SendAll(string _message)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.m_bStarted && b.isActiveAndEnabled) Send(b, _message);
            }
        }

        /// <summary>Calls a message method found by name on the class or its bases, private ones too.
        /// An exception is logged and the frame goes on, as in Unity.</summary>
        internal static void Send(Behaviour _target, string _message)
        {
            Type type = _target.GetType();
            if (!s_kMessages.TryGetValue(type, out var methods)) s_kMessages[type] = methods = new Dictionary<string, MethodInfo>();
            if (!methods.TryGetValue(_message, out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(_message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[_message] = method;
            }
            if (method == null) return;
            try
            {
                // A Start or other message that returns IEnumerator is called, but its iterator is
                // dropped, so its body never runs, unlike Unity, which runs such a Start as a
                // coroutine.
                method.Invoke(_target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Wake(Behaviour _c)
        {
            if (!_c.m_bAwoken)
            {
                _c.m_bAwoken = true;
                Send(_c, "Awake");
            }
            if (_c.enabled && _c.gameObject.activeInHierarchy) Send(_c, "OnEnable");
        }

        /// <summary>Runs Awake/OnEnable or OnDisable for the part of the tree whose activity changed.</summary>
        internal static void ActiveChanged(GameObject _go, bool _active)
        {
            foreach (Behaviour c in _go.m_kComponents.ToArray())
            {
                if (_active) Wake(c);
                else if (c.m_bAwoken && c.enabled) Send(c, "OnDisable");
            }
            foreach (Transform child in _go.transform.m_kChildren.ToArray())
            {
                if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, _active);
            }
        }

        internal static void Destroy(Object _obj)
        {
            if (_obj is GameObject || _obj is Behaviour) s_kDestroyed.Add(_obj);
        }

        private static void FlushDestroyed()
        {
            Object[] list = s_kDestroyed.ToArray();
            s_kDestroyed.Clear();
            foreach (Object obj in list)
            {
                if (obj.m_bDestroyed) continue;
                if (obj is GameObject go)
                {
                    go.transform.SetParent(null, true);
                    DestroyTree(go);
                }
                else
                {
                    var c = (Behaviour)obj;
                    if (c.m_bAwoken && c.isActiveAndEnabled) Send(c, "OnDisable");
                    if (c.m_bAwoken) Send(c, "OnDestroy");
                    c.m_bDestroyed = true;
                    c.gameObject.m_kComponents.Remove(c);
                }
            }
        }

        private static void DestroyTree(GameObject _go)
        {
            bool active = _go.activeInHierarchy;
            foreach (Behaviour c in _go.m_kComponents.ToArray())
            {
                if (active && c.m_bAwoken && c.enabled) Send(c, "OnDisable");
                if (c.m_bAwoken) Send(c, "OnDestroy");
                c.m_bDestroyed = true;
            }
            foreach (Transform child in _go.transform.m_kChildren.ToArray()) DestroyTree(child.gameObject);
            _go.m_bDestroyed = true;
            Objects.Remove(_go);
        }

        internal static void AddOperation(AsyncOperation _op) => s_kOperations.Add(_op);

        internal static Coroutine StartCoroutine(MonoBehaviour _owner, IEnumerator _routine)
        {
            var c = new Coroutine { m_kOwner = _owner };
            c.m_kStack.Push(_routine);
            Step(c);
            if (!c.m_bDone) s_kCoroutines.Add(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour _owner)
        {
            foreach (Coroutine c in s_kCoroutines)
            {
                if (c.m_kOwner == _owner) c.m_bDone = true;
            }
        }

        private static void Resume(Coroutine _c)
        {
            if (_c.m_bDone) return;
            if (_c.m_kOwner.m_bDestroyed || !_c.m_kOwner.gameObject.activeInHierarchy)
            {
                _c.m_bDone = true;
                return;
            }
            object wait = _c.m_kWait;
            bool ready = wait == null
                || (wait is WaitForSeconds && Time.time >= _c.m_dResumeTime - 1e-4)
                || (wait is AsyncOperation op && op.isDone)
                || (wait is Coroutine inner && inner.m_bDone);
            if (ready) Step(_c);
        }

        /// <summary>Runs the routine up to its next yield, descending into nested routines.</summary>
        private static void Step(Coroutine _c)
        {
            while (_c.m_kStack.Count > 0)
            {
                IEnumerator top = _c.m_kStack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                if (!more)
                {
                    _c.m_kStack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    _c.m_kStack.Push(nested);
                    continue;
                }
                _c.m_kWait = current;
                if (current is WaitForSeconds w) _c.m_dResumeTime = Time.time + w.m_fSeconds;
                return;
            }
            _c.m_bDone = true;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_kOwner;
        internal readonly Stack<IEnumerator> m_kStack = new Stack<IEnumerator>();
        internal object m_kWait;
        internal double m_dResumeTime;
        internal bool m_bDone;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_fSeconds;

        public WaitForSeconds(float _seconds)
        {
            m_fSeconds = _seconds;
        }
    }

    /// <summary>An operation that completes on the next frame.</summary>
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> m_kCompleted;

        internal AsyncOperation()
        {
            Engine.AddOperation(this);
        }

        public bool isDone { get; private set; }

        /// <summary>A handler added after completion runs at once.</summary>
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) value(this);
                else m_kCompleted += value;
            }
            remove { m_kCompleted -= value; }
        }

        internal virtual void Complete()
        {
            isDone = true;
            m_kCompleted?.Invoke(this);
        }
    }

    public static class Time
    {
        public static int frameCount { get; internal set; }

        /// <summary>
        /// Fixed at one frame time, unlike Unity, where deltaTime is the measured length of the
        /// last frame.
        /// </summary>
        public static float deltaTime => Engine.FrameTime;

        /// <summary>
        /// Counts frames rather than clock time, unlike Unity's, which follows elapsed time: after
        /// 50 frames it reads 1.0 s however long they took to run.
        /// </summary>
        public static float time => (float)(frameCount * (double)Engine.FrameTime);
    }
}
