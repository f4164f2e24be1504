// Stands in for the Unity engine (UnityEngine): scene objects, their components and hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// There is no == override here, so a destroyed object still compares unequal to null, unlike
    /// Unity, where it compares equal to null.
    /// </summary>
    public class Object
    {
        private string m_kName;
        internal bool m_bDestroyed;

        public virtual string name { get { return m_kName; } set { m_kName = value; } }

        public static T Instantiate<T>(T _original) where T : Object
        {
            return (T)Instantiate((Object)_original);
        }

        /// <summary>Copies a prefab loaded by Resources.Load: a fresh build from the same prefab data.</summary>
        public static Object Instantiate(Object _original)
        {
            var source = _original as GameObject ?? (_original as Behaviour)?.gameObject;
            if (source?.m_kPrefab == null)
            {
                // Scene objects can't be copied in this stub, unlike Unity, whose Instantiate
                // clones any object.
                throw new NotSupportedException("Instantiate copies only prefabs loaded by Resources.Load");
            }
            GameObject copy = Prefab.Build(source.m_kPrefab);
            // The copy keeps the prefab's name, unlike Unity, which adds (Clone) to it.
            return _original is GameObject ? (Object)copy : copy.GetComponent(_original.GetType());
        }

        public static void Destroy(Object _obj)
        {
            Engine.Destroy(_obj);
        }

        /// <summary>
        /// Does nothing here, unlike Unity, which keeps the object alive when another scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object _obj)
        {
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.Objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Behaviour c in go.m_kComponents)
                {
                    if (c is T t) found.Add(t);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Gives the bare name, unlike Unity, which adds the type in brackets.
        /// </summary>
        public override string ToString() => name;
    }

    public class GameObject : Object
    {
        internal readonly List<Behaviour> m_kComponents = new List<Behaviour>();
        /// <summary>Set on a prefab asset loaded by Resources.Load; such an object is not in the scene.</summary>
        internal LitJson.JsonData m_kPrefab;
        internal bool m_bActiveSelf = true;

        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string _name) : this(_name, true) { }

        internal GameObject(string _name, bool _inScene)
        {
            name = _name;
            transform = new Transform { gameObject = this };
            m_kComponents.Add(transform);
            if (_inScene) Engine.Objects.Add(this);
        }

        public bool activeSelf => m_bActiveSelf;

        public bool activeInHierarchy => m_bActiveSelf && !m_bDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool _value)
        {
            if (m_bActiveSelf == _value) return;
            bool was = activeInHierarchy;
            m_bActiveSelf = _value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Behaviour => (T)AddComponent(typeof(T));

        /// <summary>On an active object Awake and OnEnable run at once.</summary>
        public Behaviour AddComponent(Type _type)
        {
            Behaviour c = Attach(_type);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        internal Behaviour Attach(Type _type)
        {
            if (_type == typeof(RectTransform))
            {
                if (!(transform is RectTransform)) transform = new RectTransform(transform);
                return transform;
            }
            var c = (Behaviour)Activator.CreateInstance(_type, true);
            c.gameObject = this;
            m_kComponents.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Behaviour c in m_kComponents)
            {
                if (c is T t && !c.m_bDestroyed) return t;
            }
            return default(T);
        }

        public Behaviour GetComponent(Type _type)
        {
            foreach (Behaviour c in m_kComponents)
            {
                if (_type.IsInstanceOfType(c) && !c.m_bDestroyed) return c;
            }
            return null;
        }

        /// <summary>Finds an active object by name or by its full path.</summary>
        public static GameObject Find(string _name)
        {
            foreach (GameObject go in Engine.Objects)
            {
                if (go.activeInHierarchy && (go.name == _name || go.transform.Path == _name)) return go;
            }
            return null;
        }
    }

    /// <summary>The shared base of Transform, renderers, colliders and MonoBehaviour.</summary>
    public class Behaviour : Object
    {
        private bool m_bEnabled = true;
        internal bool m_bAwoken;
        internal bool m_bStarted;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public bool enabled
        {
            get { return m_bEnabled; }
            set
            {
                if (m_bEnabled == value) return;
                m_bEnabled = value;
                if (m_bAwoken && gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => m_bEnabled && !m_bDestroyed && gameObject.activeInHierarchy;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public Behaviour GetComponent(Type _type) => gameObject.GetComponent(_type);
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator _routine) => Engine.StartCoroutine(this, _routine);

        public void StopCoroutine(Coroutine _routine)
        {
            if (_routine != null) _routine.m_bDone = true;
        }

        public void StopAllCoroutines() => Engine.StopCoroutines(this);
    }

    public class Transform : Behaviour, IEnumerable
    {
        internal Transform m_kParent;
        internal List<Transform> m_kChildren = new List<Transform>();
        internal Vector3 m_kLocalPosition;
        /// <summary>Rotation about z in degrees, relative to the parent.</summary>
        internal float m_fLocalAngle;

        public Transform parent { get { return m_kParent; } set { SetParent(value); } }

        public IEnumerator GetEnumerator() => m_kChildren.ToArray().GetEnumerator();

        internal string Path => m_kParent == null ? name : m_kParent.Path + "/" + name;

        public void SetParent(Transform _parent) => SetParent(_parent, true);

        public void SetParent(Transform _parent, bool _worldPositionStays)
        {
            Vector3 world = position;
            float angle = WorldAngle;
            bool was = gameObject.activeInHierarchy;
            m_kParent?.m_kChildren.Remove(this);
            m_kParent = _parent;
            _parent?.m_kChildren.Add(this);
            if (_worldPositionStays)
            {
                position = world;
                m_fLocalAngle = angle - (_parent == null ? 0 : _parent.WorldAngle);
            }
            if (was != gameObject.activeInHierarchy) Engine.ActiveChanged(gameObject, !was);
        }

        public Vector3 localPosition { get { return m_kLocalPosition; } set { m_kLocalPosition = value; } }

        public Vector3 position
        {
            // Parent rotation and scale are not applied, unlike Unity, where the local position is
            // turned and scaled by the parent before the offset is added.
            get { return m_kParent == null ? m_kLocalPosition : m_kParent.position + m_kLocalPosition; }
            set { m_kLocalPosition = m_kParent == null ? value : value - m_kParent.position; }
        }

        private float WorldAngle => m_fLocalAngle + (m_kParent == null ? 0 : m_kParent.WorldAngle);

        /// <summary>The object's x axis in world space; setting it turns the object about z.</summary>
        public Vector3 right
        {
            get
            {
                double a = WorldAngle / Mathf.Rad2Deg;
                return new Vector3((float)Math.Cos(a), (float)Math.Sin(a), 0);
            }
            set
            {
                m_fLocalAngle = Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg - (m_kParent == null ? 0 : m_kParent.WorldAngle);
            }
        }

        /// <summary>A child by name, or a path of names separated by '/'.</summary>
        public Transform Find(string _path)
        {
            Transform current = this;
            foreach (string part in _path.Split('/'))
            {
                current = current.m_kChildren.Find(t => t.name == part);
                if (current == null) return null;
            }
            return current;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta;

        public RectTransform()
        {
        }

        /// <summary>Takes the place of a plain Transform, as Unity does when a UI part is added.</summary>
        internal RectTransform(Transform _old)
        {
            gameObject = _old.gameObject;
            m_kParent = _old.m_kParent;
            m_kChildren = _old.m_kChildren;
            m_kLocalPosition = _old.m_kLocalPosition;
            m_fLocalAngle = _old.m_fLocalAngle;
            m_kParent?.m_kChildren.Remove(_old);
            m_kParent?.m_kChildren.Add(this);
            foreach (Transform child in m_kChildren) child.m_kParent = this;
            gameObject.m_kComponents[gameObject.m_kComponents.IndexOf(_old)] = this;
        }

        private Vector2 AnchorOffset
        {
            get
            {
                Vector2 size = (m_kParent as RectTransform)?.sizeDelta ?? Vector2.zero;
                // Only anchorMin is read, unlike Unity, where the reference point lies between
                // anchorMin and anchorMax, so the two agree only when both anchors are equal.
                return new Vector2((anchorMin.x - 0.5f) * size.x, (anchorMin.y - 0.5f) * size.y);
            }
        }

        /// <summary>The position relative to the anchor point in the parent's rectangle.</summary>
        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - AnchorOffset; }
            set { localPosition = new Vector3(value.x + AnchorOffset.x, value.y + AnchorOffset.y, localPosition.z); }
        }
    }
}
