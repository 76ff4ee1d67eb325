// Stand-in for UnityEngine.RenderSettings, TextMesh and GUIUtility (Unity engine): scene render settings, 3D text and the clipboard, held as state.
namespace UnityEngine
{
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

    public sealed class RenderSettings : Object
    {
        public static Material skybox { get; set; }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }
}
