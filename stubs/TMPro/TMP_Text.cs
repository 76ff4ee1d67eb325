// Stand-in for TMPro.TMP_Text, TextMeshProUGUI, TextMeshPro and their text info (TextMesh Pro): holds text and style; links and character counts are read off the rich text, nothing is drawn.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        string m_Text = "";
        TMP_TextInfo m_TextInfo;
        bool m_InfoDirty = true;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; m_InfoDirty = true; SetVerticesDirty(); }
        }
        public TMP_FontAsset font { get; set; }
        public virtual Material fontSharedMaterial { get; set; }
        public virtual Material fontMaterial { get { return fontSharedMaterial; } set { fontSharedMaterial = value; } }
        public float fontSize { get; set; } = 36f;
        public float fontSizeMin { get; set; } = 18f;
        public float fontSizeMax { get; set; } = 72f;
        public bool enableAutoSizing { get; set; }
        public FontStyles fontStyle { get; set; }
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public bool richText { get; set; } = true;
        public float characterSpacing { get; set; }
        public float wordSpacing { get; set; }
        public float lineSpacing { get; set; }
        public float paragraphSpacing { get; set; }
        public Vector4 margin { get; set; }
        public TextOverflowModes overflowMode { get; set; }
        public bool enableWordWrapping { get; set; } = true;
        public bool enableVertexGradient { get; set; }
        public VertexGradient colorGradient { get; set; } = new VertexGradient(Color.white);
        public TMP_ColorGradient colorGradientPreset { get; set; }
        public int maxVisibleCharacters { get; set; } = 99999;
        public int maxVisibleLines { get; set; } = 99999;
        public bool isRightToLeftText { get; set; }
        public Color32 faceColor { get; set; } = new Color32(255, 255, 255, 255);
        public bool isTextOverflowing { get { return false; } }
        public TMP_TextInfo textInfo { get { if (m_InfoDirty || m_TextInfo == null) ForceMeshUpdate(); return m_TextInfo; } }

        // No glyphs are measured: half the font size a visible character, one font size a line.
        public float preferredWidth { get { return GetPreferredValues().x; } }
        public float preferredHeight { get { return GetPreferredValues().y; } }
        public float renderedWidth { get { return preferredWidth; } }
        public float renderedHeight { get { return preferredHeight; } }
        public Vector2 GetPreferredValues() { return GetPreferredValues(m_Text); }
        public Vector2 GetPreferredValues(string text)
        {
            string plain = richText ? TMP_TextInfo.StripTags(text ?? "") : (text ?? "");
            if (plain.Length == 0) return Vector2.zero;
            int longest = 0;
            var lines = plain.Split('\n');
            foreach (var l in lines) longest = Mathf.Max(longest, l.Length);
            return new Vector2(longest * fontSize * 0.5f, lines.Length * fontSize);
        }

        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            m_TextInfo = new TMP_TextInfo(this, m_Text, richText);
            m_InfoDirty = false;
        }

        public void SetText(string sourceText) { text = sourceText; }
        public void SetText(string sourceText, bool syncTextInputBox) { text = sourceText; }
        public void SetText(string sourceText, float arg0) { text = Format(sourceText, arg0, 0, 0); }
        public void SetText(string sourceText, float arg0, float arg1) { text = Format(sourceText, arg0, arg1, 0); }
        public void SetText(string sourceText, float arg0, float arg1, float arg2) { text = Format(sourceText, arg0, arg1, arg2); }
        public void SetText(StringBuilder sourceText) { text = sourceText == null ? "" : sourceText.ToString(); }
        public void SetText(char[] sourceText) { text = sourceText == null ? "" : new string(sourceText); }

        // TMP's format: {n} or {n:d} where d is the count of decimals.
        static string Format(string format, float a0, float a1, float a2)
        {
            if (format == null) return "";
            float[] args = { a0, a1, a2 };
            return Regex.Replace(format, @"\{([0-2])(?::(\d+))?\}", m =>
            {
                float v = args[m.Groups[1].Value[0] - '0'];
                int decimals = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0;
                return v.ToString("F" + decimals, CultureInfo.InvariantCulture);
            });
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text
    {
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
    }

    public struct TMP_LinkInfo
    {
        public TMP_Text textComponent;
        public int hashCode;
        public int linkIdFirstCharacterIndex;
        public int linkIdLength;
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;
        internal string id;
        internal string linkText;
        public string GetLinkID() { return id ?? ""; }
        public string GetLinkText() { return linkText ?? ""; }
    }

    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount;
        public int spriteCount;
        public int spaceCount;
        public int wordCount;
        public int linkCount;
        public int lineCount;
        public int pageCount;
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];

        static readonly Regex s_Tag = new Regex(@"<[^<>]*>");
        static readonly Regex s_LinkOpen = new Regex("^<link=\"?([^\">]*)\"?>$", RegexOptions.IgnoreCase);

        public TMP_TextInfo() { }

        public TMP_TextInfo(TMP_Text component, string text, bool rich)
        {
            textComponent = component;
            var links = new List<TMP_LinkInfo>();
            var plain = new StringBuilder();
            int pos = 0;
            int open = -1;
            TMP_LinkInfo cur = default;
            if (rich)
            {
                foreach (Match m in s_Tag.Matches(text))
                {
                    plain.Append(text, pos, m.Index - pos);
                    pos = m.Index + m.Length;
                    var lm = s_LinkOpen.Match(m.Value);
                    if (lm.Success)
                    {
                        cur = new TMP_LinkInfo { textComponent = component, id = lm.Groups[1].Value, linkIdFirstCharacterIndex = m.Index + 6, linkIdLength = lm.Groups[1].Value.Length, linkTextfirstCharacterIndex = plain.Length };
                        cur.hashCode = cur.id.GetHashCode();
                        open = plain.Length;
                    }
                    else if (open >= 0 && m.Value.Equals("</link>", System.StringComparison.OrdinalIgnoreCase))
                    {
                        cur.linkText = plain.ToString(open, plain.Length - open);
                        cur.linkTextLength = cur.linkText.Length;
                        links.Add(cur);
                        open = -1;
                    }
                }
            }
            plain.Append(text, pos, text.Length - pos);
            string s = plain.ToString();
            characterCount = s.Length;
            foreach (char c in s) if (c == ' ') spaceCount++;
            wordCount = s.Split(new[] { ' ', '\n', '\t' }, System.StringSplitOptions.RemoveEmptyEntries).Length;
            lineCount = s.Length == 0 ? 0 : s.Split('\n').Length;
            pageCount = 1;
            linkInfo = links.ToArray();
            linkCount = linkInfo.Length;
        }

        public static string StripTags(string text) { return s_Tag.Replace(text, ""); }
    }

    public static class TMP_TextUtilities
    {
        // No glyph geometry: the pointer is over no link.
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera) { return -1; }
        public static int FindIntersectingWord(TMP_Text text, Vector3 position, Camera camera) { return -1; }
        public static int FindIntersectingCharacter(TMP_Text text, Vector3 position, Camera camera, bool visibleOnly) { return -1; }
    }
}
