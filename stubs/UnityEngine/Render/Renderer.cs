// Stand-in for UnityEngine.Renderer and its kinds (SpriteRenderer, LineRenderer, TrailRenderer, MeshRenderer, MeshFilter) and UnityEngine.Rendering.SortingGroup (Unity engine): draw nothing, hold their state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }
    public enum SpriteTileMode { Continuous = 0, Adaptive = 1 }
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }
    public enum LineAlignment { View = 0, TransformZ = 1, Local = 1 }
    public enum LineTextureMode { Stretch = 0, Tile = 1, DistributePerSegment = 2, RepeatPerSegment = 3 }

    public class Renderer : Component
    {
        bool enabled_ = true;
        public bool enabled { get => enabled_; set => enabled_ = value; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get => SortingLayer.IDToName(sortingLayerID); set => sortingLayerID = SortingLayer.NameToID(value); }

        Material[] shared = new Material[0];
        bool instanced;
        public Material sharedMaterial { get => shared.Length > 0 ? shared[0] : null; set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; instanced = false; } }
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set => sharedMaterial = value;
        }
        void Instance()
        {
            if (instanced) return;
            if (shared.Length == 0) shared = new[] { new Material((Shader)null) };
            for (int i = 0; i < shared.Length; i++) if (shared[i] != null) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
            instanced = true;
        }

        MaterialPropertyBlock block;

        /// <summary>
        /// Unlike Unity, which computes bounds from the drawn geometry, a plain renderer in this
        /// stub reports a zero-size box at its transform's position. The setter is ignored.
        /// </summary>
        public virtual Bounds bounds { get => new Bounds(transform.position, Vector3.zero); set { } }
    }

    public static class SortingLayer
    {
        static readonly List<string> names = new List<string> { "Default" };
        /// <summary>
        /// A name not yet seen is added as a new layer with the next ID, so any name set through
        /// sortingLayerName reads back. In Unity, sorting layers come only from the project
        /// settings.
        /// </summary>
        public static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            int i = names.IndexOf(name);
            if (i < 0) { names.Add(name); i = names.Count - 1; }
            return i;
        }
        public static string IDToName(int id) => id >= 0 && id < names.Count ? names[id] : "";
    }

    public class SpriteRenderer : Renderer
    {
        Sprite sprite_;
        Vector2? size_;
        public Sprite sprite { get => sprite_; set => sprite_ = value; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get => size_ ?? (sprite_ != null ? (Vector2)sprite_.bounds.size : Vector2.zero); set => size_ = value; }
        public override Bounds bounds
        {
            get
            {
                if (sprite_ == null) return new Bounds(transform.position, Vector3.zero);
                Bounds lb = sprite_.bounds;
                if (drawMode != SpriteDrawMode.Simple) lb = new Bounds(lb.center, size);
                var m = transform.localToWorldMatrix;
                var b = new Bounds(m.MultiplyPoint3x4(lb.min), Vector3.zero);
                b.Encapsulate(m.MultiplyPoint3x4(lb.max));
                b.Encapsulate(m.MultiplyPoint3x4(new Vector3(lb.min.x, lb.max.y, lb.center.z)));
                b.Encapsulate(m.MultiplyPoint3x4(new Vector3(lb.max.x, lb.min.y, lb.center.z)));
                return b;
            }
            set { }
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };
        public int positionCount
        {
            get => positions.Length;
            set { value = Math.Max(0, value); if (value != positions.Length) Array.Resize(ref positions, value); }
        }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length) throw new ArgumentOutOfRangeException(nameof(index));
            positions[index] = position;
        }
        public void SetPositions(Vector3[] ps) { int n = Math.Min(ps.Length, positions.Length); Array.Copy(ps, positions, n); }
        public Color startColor { get => colorGradient.Evaluate(0f); set => SetEnds(value, endColor); }
        public Color endColor { get => colorGradient.Evaluate(1f); set => SetEnds(startColor, value); }
        void SetEnds(Color a, Color b)
        {
            var g = new Gradient();
            g.SetKeys(new[] { new GradientColorKey(a, 0f), new GradientColorKey(b, 1f) }, new[] { new GradientAlphaKey(a.a, 0f), new GradientAlphaKey(b.a, 1f) });
            colorGradient = g;
        }
        public Gradient colorGradient { get; set; } = new Gradient();
        public bool loop { get; set; }
        public LineTextureMode textureMode { get; set; }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        /// <summary>
        /// Does nothing, because this stub holds no trail points to clear.
        /// </summary>
        public void Clear() { }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        Mesh mesh_;
        /// <summary>
        /// Returns the held mesh itself, creating an empty one when none is set. Unity's mesh
        /// getter instead gives the filter its own copy of a shared mesh.
        /// </summary>
        public Mesh mesh { get { if (mesh_ == null) mesh_ = new Mesh(); return mesh_; } set => mesh_ = value; }
        public Mesh sharedMesh { get => mesh_; set => mesh_ = value; }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
    public enum IndexFormat { UInt16 = 0, UInt32 = 1 }

    public sealed class SortingGroup : Behaviour
    {
    }
}
