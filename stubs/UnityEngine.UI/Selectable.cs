// Stand-in for UnityEngine.UI.Selectable, Button, ColorBlock, SpriteState, Navigation (Unity UI): interactable state and click events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
    }

    [Serializable]
    public struct SpriteState
    {
    }

    [Serializable]
    public struct Navigation
    {
        [Flags]
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode { get; set; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }

        bool m_Interactable = true;
        Graphic m_TargetGraphic;
        bool m_TargetGraphicSet;
        // Unset in the lost scene, so the graphic on the same object, as Unity's Reset picks it.
        public Graphic targetGraphic
        {
            get { if (!m_TargetGraphicSet && m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); return m_TargetGraphic; }
            set { m_TargetGraphic = value; m_TargetGraphicSet = true; }
        }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        public bool interactable { get { return m_Interactable; } set { if (m_Interactable != value) { m_Interactable = value; OnSetProperty(); } } }

        protected virtual void OnSetProperty() { }

        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled)
                {
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) break;
                }
            }
            return true;
        }

        public virtual void Select()
        {
            // Unity's Select also returns early while the EventSystem is already in the middle of
            // a selection (alreadySelecting); this stub has no such check.
            var es = EventSystem.current;
            if (es == null) return;
            es.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// Empty here; in Unity a left press also selects the object through the EventSystem when
        /// it is interactable and navigation is not None, and plays the pressed transition.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }
}
