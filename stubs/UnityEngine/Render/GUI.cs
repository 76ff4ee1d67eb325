// Stand-in for UnityEngine.Gizmos, GUI, GUILayout, GUIStyle, GUIContent, GUISkin and ScreenCapture (Unity engine): immediate-mode drawing that draws nothing (OnGUI/OnDrawGizmos are never called by the loop).
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class GUIContent
    {
        public string text = "", tooltip = "";
        public GUIContent() { }
        public GUIContent(string text) { this.text = text ?? ""; }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        /// <summary>
        /// Copies only these fields and the normal state here; Unity's copy constructor copies
        /// every setting, including the active state.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap;
            richText = other.richText; font = other.font; normal.textColor = other.normal.textColor; normal.background = other.normal.background;
        }
        public string name { get; set; } = "";
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public Font font { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; } = true;
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        /// <summary>
        /// Makes a blank style carrying only the name; Unity looks the name up in GUI.skin.
        /// </summary>
        public static implicit operator GUIStyle(string str) => new GUIStyle { name = str };
    }

    public sealed class GUISkin : ScriptableObject
    {
        public Font font { get; set; }
        public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
        public GUIStyle label { get; set; } = new GUIStyle { name = "label" };
        public GUIStyle textField { get; set; } = new GUIStyle { name = "textfield" };
        public GUIStyle button { get; set; } = new GUIStyle { name = "button" };
        public GUIStyle toggle { get; set; } = new GUIStyle { name = "toggle" };
    }

    public sealed class GUILayoutOption
    {
        internal readonly string kind;
        internal readonly float value;
        internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
    }

    public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

    public class GUI
    {
        static GUISkin skin_;
        public static GUISkin skin { get => skin_ ??= ScriptableObject.CreateInstance<GUISkin>(); set => skin_ = value; }
        public static Color color { get; set; } = Color.white;
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        /// <summary>
        /// Always false here; Unity returns true on the frame the button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) => false;
        public static bool Button(Rect position, string text, GUIStyle style) => false;
        public static string TextField(Rect position, string text, GUIStyle style) => text;
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption("width", width);
        public static GUILayoutOption Height(float height) => new GUILayoutOption("height", height);
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => false;
        /// <summary>
        /// Returns value unchanged here; Unity flips it when the toggle is clicked.
        /// </summary>
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) => value;
        /// <summary>
        /// Returns text unchanged here; Unity returns the text as edited by the user.
        /// </summary>
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) => text;
        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) => text;
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        /// <summary>
        /// Returns scrollPosition unchanged here; Unity returns the position after the user
        /// scrolls.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Writes no file here; Unity saves the screen to a PNG at that path.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize) { }
    }
}
