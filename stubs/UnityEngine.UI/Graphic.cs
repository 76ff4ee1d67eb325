// Stand-in for UnityEngine.UI.Graphic, MaskableGraphic (Unity UI): colour and material state, no mesh is built.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultMaterial;
        public static Material defaultGraphicMaterial { get { if (s_DefaultMaterial == null) s_DefaultMaterial = new Material((Shader)null) { name = "Default UI Material" }; return s_DefaultMaterial; } }

        Color m_Color = Color.white;
        Material m_Material;
        bool m_RaycastTarget = true;
        CanvasRenderer m_CanvasRenderer;

        public virtual Color color { get { return m_Color; } set { if (m_Color != value) { m_Color = value; SetVerticesDirty(); } } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
        public virtual Material material { get { return m_Material != null ? m_Material : defaultMaterial; } set { m_Material = value; SetMaterialDirty(); } }
        public virtual Texture mainTexture { get { return null; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null) m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                }
                return m_CanvasRenderer;
            }
        }

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        public virtual void SetLayoutDirty() { }
        /// <summary>
        /// These are empty here, so changing colour, sprite or material rebuilds nothing; Unity's
        /// versions queue the graphic for a canvas rebuild.
        /// </summary>
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }
        /// <summary>
        /// Always false here, while Unity's returns true for an active graphic whose raycast
        /// filters pass.
        /// </summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) { return false; }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
