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
        public bool richText { get; set; } = true;
        public TMP_ColorGradient colorGradientPreset { get; set; }
        public int maxVisibleCharacters { get; set; } = 99999;
        public TMP_TextInfo textInfo { get { if (m_InfoDirty || m_TextInfo == null) ForceMeshUpdate(); return m_TextInfo; } }

        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            m_TextInfo = new TMP_TextInfo(this, m_Text, richText);
            m_InfoDirty = false;
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text
    {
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
    }

    public class TMP_TextInfo
    {
        public TMP_Text textComponent;
        public int characterCount;
        public int spaceCount;
        public int wordCount;
        public int linkCount;
        public int lineCount;
        public int pageCount;
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];

        /// <summary>
        /// Every run in angle brackets is dropped from the plain text. TextMesh Pro shows tags it
        /// does not recognise as visible characters, so characterCount here can be lower than
        /// TMP's.
        /// </summary>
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
                        // The hash comes from string.GetHashCode, which need not match the hash
                        // TextMesh Pro stores for the same link ID.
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
            // Lines are counted only at '\n', and pageCount is fixed at 1 because nothing is laid
            // out. TextMesh Pro also counts lines made by word wrapping.
            lineCount = s.Length == 0 ? 0 : s.Split('\n').Length;
            pageCount = 1;
            linkInfo = links.ToArray();
            linkCount = linkInfo.Length;
        }
    }

    public static class TMP_TextUtilities
    {
        // No glyph geometry: the pointer is over no link.
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera) { return -1; }
    }
}
