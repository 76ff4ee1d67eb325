// Stand-in for UnityEngine.RectTransform (Unity engine): anchors, pivot, size and the rect maths.
using System;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        Vector2 ParentSize => parent_tr is RectTransform p ? p.rect.size : Vector2.zero;
        Vector2 AnchorRef()
        {
            if (!(parent_tr is RectTransform p)) return Vector2.zero;
            var r = p.rect;
            var a = new Vector2(anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x, anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y);
            return new Vector2(r.xMin + r.width * a.x, r.yMin + r.height * a.y);
        }
        public Vector2 anchoredPosition
        {
            get { var l = localPosition; return new Vector2(l.x, l.y) - AnchorRef(); }
            set { var a = AnchorRef() + value; localPosition = new Vector3(a.x, a.y, localPosition.z); }
        }
        public Rect rect
        {
            get
            {
                var ps = ParentSize;
                float w = sizeDelta.x + ps.x * (anchorMax.x - anchorMin.x), h = sizeDelta.y + ps.y * (anchorMax.y - anchorMin.y);
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set
            {
                var d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - pivot);
            }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                var d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += Vector2.Scale(d, pivot);
            }
        }
        /// <summary>
        /// Unlike Unity, this stub does not check the array. Unity logs an error and returns when
        /// the array is null or has fewer than four elements. Here a null array throws, and so does
        /// an array with fewer than four elements.
        /// </summary>
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }
    }
}
