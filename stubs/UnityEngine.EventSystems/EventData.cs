// Stand-in for UnityEngine.EventSystems event data (BaseEventData, PointerEventData, RaycastResult) (Unity UI).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// There is no Use method, so used stays false; in Unity, Use sets it to true.
    /// </summary>
    public abstract class AbstractEventData
    {
        protected bool m_Used;
        public virtual void Reset() { m_Used = false; }
        public virtual bool used { get { return m_Used; } }
    }

    public class BaseEventData : AbstractEventData
    {
        readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public struct RaycastResult
    {
        public BaseRaycaster module;
        public float distance;
        public float index;
        public void Clear() { this = default; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public enum FramePressState { Pressed, Released, PressedAndReleased, NotChanged }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public GameObject pointerDrag;
        public RaycastResult pointerCurrentRaycast;
        public Vector2 position;
        public bool dragging;
        public InputButton button;
        public Camera enterEventCamera { get { return pointerCurrentRaycast.module == null ? null : pointerCurrentRaycast.module.eventCamera; } }
    }
}
