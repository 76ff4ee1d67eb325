// Stand-in for UnityEngine.UI.Text (Unity UI, legacy text): holds the string and style.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; SetVerticesDirty(); } }
        public Font font { get; set; }
        public TextAnchor alignment { get; set; }
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMaxSize { get; set; } = 40;
        public float lineSpacing { get; set; } = 1f;
        public override Texture mainTexture { get { return null; } }
    }
}
