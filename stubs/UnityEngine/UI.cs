// Stand-in for the Unity engine: UnityEngine.UI widgets, UnityEngine.Events and UnityEngine.EventSystems. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public Color color { get => m_Color; set => m_Color = value; }
        /// <summary>False: the object's click handlers get no host clicks (StandIn.Click).</summary>
        public bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value; }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    public class Button : Selectable
    {
        [SerializeField] UnityEvent m_OnClick = new UnityEvent();
        /// <summary>Invoked by StandIn.Click while the button is active and interactable.</summary>
        public UnityEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }

    /// <summary>
    /// The value stays within 0..maxValue; a change (also by a lower maxValue) fires onValueChanged. A drag
    /// moves it with the pointer along the slider's width (sizeDelta.x, centred on its canvas position).
    /// </summary>
    public class Slider : Selectable, IDragHandler
    {
        [SerializeField] float m_MaxValue = 1;
        [SerializeField] float m_Value;
        [SerializeField] UnityEvent<float> m_OnValueChanged = new UnityEvent<float>();

        public UnityEvent<float> onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public float maxValue
        {
            get => m_MaxValue;
            set { m_MaxValue = value; this.value = m_Value; }
        }

        public float value
        {
            get => m_Value;
            set
            {
                float v = Math.Max(0, Math.Min(value, m_MaxValue));
                if (v == m_Value) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            float width = GetComponent<RectTransform>().sizeDelta.x;
            if (interactable && width > 0)
                value = ((Input.mousePosition.x - StandIn.CanvasPosition(transform).x) / width + 0.5f) * maxValue;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();

        public void RemoveAllListeners() => calls.Clear();

        /// <summary>A copy whose listeners pass through remap (Instantiate points them at the copies).</summary>
        internal UnityEventBase CloneWith(Func<Delegate, Delegate> remap)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.calls = calls.ConvertAll(d => remap(d));
            return copy;
        }

        /// <summary>Calls every listener; one that throws is logged and the rest still run.</summary>
        internal void InvokeAll(Action<Delegate> call)
        {
            foreach (Delegate d in calls.ToArray())
            {
                try { call(d); }
                catch (Exception e) { World.LogError($"Listener {d.Method.DeclaringType?.Name}.{d.Method.Name}", e); }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.RemoveAll(d => d.Equals(call));
        public void Invoke() => InvokeAll(d => ((UnityAction)d)());
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.RemoveAll(d => d.Equals(call));
        public void Invoke(T0 arg0) => InvokeAll(d => ((UnityAction<T0>)d)(arg0));
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        /// <summary>Screen (canvas) position of the pointer.</summary>
        public Vector2 position { get; set; }
        /// <summary>Null: the canvas is screen space.</summary>
        public Camera enterEventCamera { get; set; }
    }
}
