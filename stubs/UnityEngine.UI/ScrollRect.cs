// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): scroll position and velocity state; no drag physics.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        Vector2 m_Normalized = new Vector2(0f, 1f);
        ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public Vector2 velocity { get; set; }
        public Vector2 normalizedPosition
        {
            get { return m_Normalized; }
            set { Set(value); }
        }
        public float verticalNormalizedPosition { get { return m_Normalized.y; } set { Set(new Vector2(m_Normalized.x, value)); } }

        /// <summary>
        /// The setter stores the value and fires onValueChanged at once, and no content is moved;
        /// Unity moves the content rect and raises the event from its LateUpdate.
        /// </summary>
        void Set(Vector2 v)
        {
            if (v == m_Normalized) return;
            m_Normalized = v;
            m_OnValueChanged.Invoke(v);
        }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { velocity = Vector2.zero; }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnScroll(PointerEventData data) { }
    }
}
