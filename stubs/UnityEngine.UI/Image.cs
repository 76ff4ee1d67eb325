// Stand-in for UnityEngine.UI.Image and RawImage (Unity UI): sprite/texture and fill state, nothing drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
        public enum OriginHorizontal { Left = 0, Right = 1 }
        public enum OriginVertical { Bottom = 0, Top = 1 }
        public enum Origin90 { BottomLeft = 0, TopLeft = 1, TopRight = 2, BottomRight = 3 }
        public enum Origin180 { Bottom = 0, Left = 1, Top = 2, Right = 3 }
        public enum Origin360 { Bottom = 0, Right = 1, Top = 2, Left = 3 }

        Sprite m_Sprite;
        Sprite m_OverrideSprite;
        float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite != value) { m_Sprite = value; SetAllDirty(); } } }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; SetAllDirty(); } }
        public Type type { get; set; }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public override Texture mainTexture { get { var s = overrideSprite; return s == null ? null : s.texture; } }

        // Sizes the rect to the sprite's pixel size, as Unity does (pixelsPerUnit taken as 100).
        public override void SetNativeSize()
        {
            var s = overrideSprite;
            if (s == null || rectTransform == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        Texture m_Texture;
        Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);
        public Texture texture { get { return m_Texture; } set { if (m_Texture != value) { m_Texture = value; SetAllDirty(); } } }
        public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
        public override Texture mainTexture { get { return m_Texture; } }

        public override void SetNativeSize()
        {
            if (m_Texture == null || rectTransform == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            // Unity rounds each product to a whole pixel and this stub does not: a 100-pixel-wide
            // texture with uvRect.width 0.333 gives 33.3 here but 33 in Unity.
            rectTransform.sizeDelta = new Vector2(m_Texture.width * uvRect.width, m_Texture.height * uvRect.height);
        }
    }
}
