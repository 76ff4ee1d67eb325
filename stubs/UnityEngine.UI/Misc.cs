// Stand-in for UnityEngine.UI.CanvasScaler, GraphicRaycaster (Unity UI): settings held, raycasts find nothing.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
        public enum Unit { Centimeters, Millimeters, Inches, Points, Picas }
        public float referencePixelsPerUnit { get; set; } = 100f;
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float matchWidthOrHeight { get; set; }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }
        public override Camera eventCamera
        {
            // A World Space canvas with no worldCamera gives null here, where Unity's
            // GraphicRaycaster falls back to Camera.main.
            get
            {
                var c = GetComponent<Canvas>();
                return c == null || c.renderMode == RenderMode.ScreenSpaceOverlay ? null : c.worldCamera;
            }
        }
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }
}
