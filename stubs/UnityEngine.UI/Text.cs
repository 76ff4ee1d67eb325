// Stand-in for UnityEngine.UI.Text (Unity UI, legacy text): holds the string and style.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; SetVerticesDirty(); } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool alignByGeometry { get; set; }
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
        public float lineSpacing { get; set; } = 1f;
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        public override Texture mainTexture { get { return null; } }
        // No glyphs are measured: a rough size from the character count and font size.
        public virtual float preferredWidth { get { return m_Text.Length * fontSize * 0.5f; } }
        public virtual float preferredHeight { get { return string.IsNullOrEmpty(m_Text) ? 0f : fontSize * lineSpacing * m_Text.Split('\n').Length; } }
    }
}
