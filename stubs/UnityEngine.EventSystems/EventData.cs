// Stand-in for UnityEngine.EventSystems event data (BaseEventData, PointerEventData, RaycastResult) (Unity UI).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
        protected bool m_Used;
        public virtual void Reset() { m_Used = false; }
        public virtual void Use() { m_Used = true; }
        public virtual bool used { get { return m_Used; } }
    }

    public class BaseEventData : AbstractEventData
    {
        readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
        public GameObject selectedObject
        {
            get { return m_EventSystem == null ? null : m_EventSystem.currentSelectedGameObject; }
            set { if (m_EventSystem != null) m_EventSystem.SetSelectedGameObject(value, this); }
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
        public float distance;
        public float index;
        public int depth;
        public int sortingLayer;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
        public Vector2 screenPosition;
        public int displayIndex;
        public bool isValid { get { return gameObject != null; } }
        public void Clear() { this = default; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public enum FramePressState { Pressed, Released, PressedAndReleased, NotChanged }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public GameObject pointerEnter;
        public GameObject lastPress;
        public GameObject rawPointerPress;
        public GameObject pointerDrag;
        public GameObject pointerClick;
        public RaycastResult pointerCurrentRaycast;
        public RaycastResult pointerPressRaycast;
        public List<GameObject> hovered = new List<GameObject>();
        public bool eligibleForClick;
        public int pointerId = -1;
        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
        public float clickTime;
        public int clickCount;
        public Vector2 scrollDelta;
        public bool useDragThreshold = true;
        public bool dragging;
        public InputButton button;
        GameObject m_PointerPress;
        public GameObject pointerPress
        {
            get { return m_PointerPress; }
            set { if (m_PointerPress != value) { lastPress = m_PointerPress; m_PointerPress = value; } }
        }
        public Camera enterEventCamera { get { return pointerCurrentRaycast.module == null ? null : pointerCurrentRaycast.module.eventCamera; } }
        public Camera pressEventCamera { get { return pointerPressRaycast.module == null ? null : pointerPressRaycast.module.eventCamera; } }
        public bool IsPointerMoving() { return delta.sqrMagnitude > 0f; }
        public bool IsScrolling() { return scrollDelta.sqrMagnitude > 0f; }
    }
}
