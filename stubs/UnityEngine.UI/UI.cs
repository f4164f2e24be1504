// Stands in for the Unity engine's UI parts (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events).
// They hold their values and raise their events; nothing is drawn and no UI rays are cast.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 _arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> m_kListeners = new List<UnityAction>();

        public void AddListener(UnityAction _call) => m_kListeners.Add(_call);

        public void Invoke()
        {
            foreach (UnityAction call in m_kListeners.ToArray()) call();
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> m_kListeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> _call) => m_kListeners.Add(_call);

        public void Invoke(T0 _arg0)
        {
            foreach (UnityAction<T0> call in m_kListeners.ToArray()) call(_arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        /// <summary>
        /// Empty in this stub; Unity's Image resizes its RectTransform to the sprite's native size.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        /// <summary>
        /// Always false in this stub, whereas Unity returns true while the pointer is over a UI
        /// object, so callers here never see input as blocked by UI.
        /// </summary>
        public bool IsPointerOverGameObject() => false;

        public bool IsPointerOverGameObject(int _pointerId) => false;
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
    }

    public enum EventTriggerType
    {
        PointerClick,
        BeginDrag,
        Drag,
        EndDrag,
    }

    public class EventTrigger : Behaviour
    {
        public class TriggerEvent : Events.UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers { get; set; } = new List<Entry>();

        public void OnBeginDrag(PointerEventData _eventData) => Execute(EventTriggerType.BeginDrag, _eventData);

        public void OnDrag(PointerEventData _eventData) => Execute(EventTriggerType.Drag, _eventData);

        public void OnEndDrag(PointerEventData _eventData) => Execute(EventTriggerType.EndDrag, _eventData);

        private void Execute(EventTriggerType _id, BaseEventData _eventData)
        {
            foreach (Entry entry in triggers.ToArray())
            {
                if (entry.eventID == _id) entry.callback.Invoke(_eventData);
            }
        }
    }
}
