// Stand-in for UnityEngine.EventSystems.EventSystem, UIBehaviour and BaseRaycaster (Unity UI): no pointer device, so raycasts find nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnValidate() { }
        protected virtual void Reset() { }
        protected virtual void OnRectTransformDimensionsChange() { }
        protected virtual void OnBeforeTransformParentChanged() { }
        protected virtual void OnTransformParentChanged() { }
        protected virtual void OnDidApplyAnimationProperties() { }
        protected virtual void OnCanvasGroupChanged() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_current;
        // The scene's EventSystem; when the scene has none a hidden one is made, as the game
        // reads EventSystem.current without a check.
        public static EventSystem current
        {
            get
            {
                if (s_current == null)
                {
                    s_current = Object.FindObjectOfType<EventSystem>();
                    if (s_current == null) s_current = new GameObject("EventSystem").AddComponent<EventSystem>();
                }
                return s_current;
            }
            set { s_current = value; }
        }

        GameObject m_Selected;

        protected override void OnEnable() { s_current = this; }
        protected override void OnDisable() { if (s_current == this) s_current = null; }

        public bool IsPointerOverGameObject() { return false; }
        /// <summary>
        /// Only stores the object; Unity's EventSystem also sends deselect and select events to the
        /// old and new objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { m_Selected = selected; }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        public virtual Camera eventCamera { get { return null; } }
    }
}
