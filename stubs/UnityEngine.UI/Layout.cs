// Stand-in for UnityEngine.UI layout (LayoutGroup, HorizontalOrVerticalLayoutGroup, VerticalLayoutGroup, LayoutElement, LayoutRebuilder, ILayout* interfaces) (Unity UI): nothing runs layout by itself; LayoutGroup's helpers do Unity's maths when a subclass calls them.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }
    public interface ILayoutController { void SetLayoutHorizontal(); void SetLayoutVertical(); }
    public interface ILayoutGroup : ILayoutController { }
    public interface ILayoutSelfController : ILayoutController { }
    public interface ILayoutIgnorer { bool ignoreLayout { get; } }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        RectOffset m_Padding = new RectOffset();
        TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;
        protected DrivenRectTransformTracker m_Tracker;
        Vector2 m_TotalMinSize, m_TotalPreferredSize, m_TotalFlexibleSize;
        readonly List<RectTransform> m_RectChildren = new List<RectTransform>();

        public RectOffset padding { get { return m_Padding; } set { SetProperty(ref m_Padding, value); } }
        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { SetProperty(ref m_ChildAlignment, value); } }
        protected RectTransform rectTransform { get { return transform as RectTransform; } }
        protected List<RectTransform> rectChildren { get { return m_RectChildren; } }

        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            var rt = rectTransform;
            for (int i = 0; i < rt.childCount; i++)
            {
                var rect = rt.GetChild(i) as RectTransform;
                if (rect == null || !rect.gameObject.activeInHierarchy) continue;
                bool ignore = false;
                foreach (var c in rect.GetComponents<Component>())
                    if (c is ILayoutIgnorer ig && (!(c is Behaviour b) || b.isActiveAndEnabled) && ig.ignoreLayout) { ignore = true; break; }
                if (!ignore) m_RectChildren.Add(rect);
            }
            m_Tracker.Clear();
        }
        public abstract void CalculateLayoutInputVertical();
        public virtual float minWidth { get { return GetTotalMinSize(0); } }
        public virtual float preferredWidth { get { return GetTotalPreferredSize(0); } }
        public virtual float flexibleWidth { get { return GetTotalFlexibleSize(0); } }
        public virtual float minHeight { get { return GetTotalMinSize(1); } }
        public virtual float preferredHeight { get { return GetTotalPreferredSize(1); } }
        public virtual float flexibleHeight { get { return GetTotalFlexibleSize(1); } }
        public virtual int layoutPriority { get { return 0; } }
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        protected float GetTotalMinSize(int axis) { return m_TotalMinSize[axis]; }
        protected float GetTotalPreferredSize(int axis) { return m_TotalPreferredSize[axis]; }
        protected float GetTotalFlexibleSize(int axis) { return m_TotalFlexibleSize[axis]; }

        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float requiredSpace = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
            float availableSpace = rectTransform.rect.size[axis];
            float surplusSpace = availableSpace - requiredSpace;
            float alignmentOnAxis = GetAlignmentOnAxis(axis);
            return (axis == 0 ? padding.left : padding.top) + surplusSpace * alignmentOnAxis;
        }

        protected float GetAlignmentOnAxis(int axis)
        {
            return axis == 0 ? ((int)childAlignment % 3) * 0.5f : ((int)childAlignment / 3) * 0.5f;
        }

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            m_TotalMinSize[axis] = totalMin;
            m_TotalPreferredSize[axis] = totalPreferred;
            m_TotalFlexibleSize[axis] = totalFlexible;
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null) return;
            SetChildAlongAxisWithScale(rect, axis, pos, size, 1f);
        }

        protected void SetChildAlongAxisWithScale(RectTransform rect, int axis, float pos, float size, float scaleFactor)
        {
            if (rect == null) return;
            m_Tracker.Add(this, rect, DrivenTransformProperties.Anchors | (axis == 0
                ? DrivenTransformProperties.AnchoredPositionX | DrivenTransformProperties.SizeDeltaX
                : DrivenTransformProperties.AnchoredPositionY | DrivenTransformProperties.SizeDeltaY));
            rect.anchorMin = Vector2.up;
            rect.anchorMax = Vector2.up;
            Vector2 s = rect.sizeDelta;
            s[axis] = size;
            rect.sizeDelta = s;
            Vector2 p = rect.anchoredPosition;
            p[axis] = axis == 0 ? pos + size * rect.pivot[axis] * scaleFactor : -pos - size * (1f - rect.pivot[axis]) * scaleFactor;
            rect.anchoredPosition = p;
        }

        protected void SetProperty<T>(ref T currentValue, T newValue)
        {
            if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue))) return;
            currentValue = newValue;
            SetDirty();
        }

        /// <summary>
        /// Empty here, so property changes and OnDisable never queue a layout pass; Unity's
        /// SetDirty marks the group for rebuild through LayoutRebuilder.
        /// </summary>
        protected void SetDirty() { }
        protected override void OnDisable() { m_Tracker.Clear(); base.OnDisable(); }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public bool childControlHeight { get; set; } = true;
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        /// <summary>
        /// These do nothing here, so children are neither measured nor placed and the totals the
        /// size getters read stay at zero, whereas Unity's vertical group stacks and sizes its
        /// children.
        /// </summary>
        public override void CalculateLayoutInputVertical() { }
        public override void SetLayoutHorizontal() { }
        public override void SetLayoutVertical() { }
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        public virtual bool ignoreLayout { get; set; }
        public virtual float minWidth { get; set; } = -1;
        public virtual float minHeight { get; set; } = -1;
        public virtual float preferredWidth { get; set; } = -1;
        public virtual float preferredHeight { get; set; } = -1;
        public virtual float flexibleWidth { get; set; } = -1;
        public virtual float flexibleHeight { get; set; } = -1;
        public virtual int layoutPriority { get; set; } = 1;
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
    }

    public class LayoutRebuilder
    {
        /// <summary>
        /// Empty here, so nothing is laid out; Unity's call runs layout calculation and placement
        /// at once for the whole hierarchy under layoutRoot.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
