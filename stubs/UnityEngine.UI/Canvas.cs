// Stand-in for UnityEngine.Canvas, CanvasGroup, CanvasRenderer, RenderMode (Unity UI module): state only, nothing drawn.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;
        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public class CanvasRenderer : Component
    {
        Color m_Color = Color.white;
        /// <summary>
        /// The alpha is kept but never read back, since there is no GetAlpha as on Unity's
        /// CanvasRenderer.
        /// </summary>
        public void SetAlpha(float alpha) { m_Color.a = alpha; }
        public void Clear() { }
    }
}
