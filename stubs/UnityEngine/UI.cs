// Stand-in for Unity (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): UI components
// that keep their state for the host (which shows them and clicks buttons by name), the event
// system the scripts query, UnityEvent, and the object pool behind ListPool.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A list of listeners. Invoke calls each; a listener's exception is logged.</summary>
    [Serializable]
    public class UnityEvent
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                try
                {
                    call();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        /// <summary>The enabled EventSystem, set when it becomes enabled.</summary>
        public static EventSystem current { get; set; }

        private void OnEnable() => current = this;

        private void OnDisable()
        {
            if (current == this) current = null;
        }

        /// <summary>Always false: the host clicks buttons by name, never through a pointer.</summary>
        public bool IsPointerOverGameObject() => false;
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }

        public Vector2 delta { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.black;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public UnityEvent onClick { get; set; } = new UnityEvent();
    }

    public class Slider : MonoBehaviour
    {
        public float value { get; set; }
    }

    public class InputField : MonoBehaviour
    {
        public string text { get; set; } = "";

        /// <summary>Focus has no effect here: the host types into fields by name.</summary>
        public void ActivateInputField() { }
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
    }

    /// <summary>Horizontal scrolling: a drag moves content by the drag's x delta.</summary>
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content { get; set; }

        protected virtual void Awake() { }

        public virtual void OnBeginDrag(PointerEventData eventData) { }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content != null)
                content.anchoredPosition += new Vector2(eventData.delta.x, 0f);
        }

        public virtual void OnEndDrag(PointerEventData eventData) { }

        /// <summary>No inertia is simulated, so there is nothing to stop.</summary>
        public void StopMovement() { }
    }

    /// <summary>Reuses released items; Get makes a new T when none is free.</summary>
    public class ObjectPool<T> where T : new()
    {
        private readonly Stack<T> free = new Stack<T>();
        private readonly Action<T> onGet, onRelease;

        public ObjectPool(Action<T> onGet, Action<T> onRelease)
        {
            this.onGet = onGet;
            this.onRelease = onRelease;
        }

        public T Get()
        {
            T item = free.Count > 0 ? free.Pop() : new T();
            onGet?.Invoke(item);
            return item;
        }

        public void Release(T item)
        {
            onRelease?.Invoke(item);
            free.Push(item);
        }
    }
}
