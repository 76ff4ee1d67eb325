// Stand-in for UnityEngine.Material, Shader and MaterialPropertyBlock (Unity engine): property bags; nothing is shaded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        static readonly List<string> idNames = new List<string>();
        internal static readonly PropertyBag globals = new PropertyBag();

        public Shader() { }
        /// <summary>
        /// Any name yields a shader in this stub, created on first request and reused afterwards;
        /// Unity returns null when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!found.TryGetValue(name, out var s) || !s) found[name] = s = new Shader { name = name };
            return s;
        }
        internal static string IDToName(int id) => id > 0 && id <= idNames.Count ? idNames[id - 1] : "";

        public static void SetGlobalFloat(string name, float value) => globals.Set(name, value);
        public static void SetGlobalInt(string name, int value) => globals.Set(name, (float)value);
    }

    internal class PropertyBag
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal readonly HashSet<string> keywords = new HashSet<string>();
        internal void Set(string name, object v) { if (name != null) values[name] = v; }
        internal T Get<T>(string name, T fallback) => name != null && values.TryGetValue(name, out var v) && v is T t ? t : fallback;
        internal bool Has(string name) => name != null && values.ContainsKey(name);
        internal void CopyFrom(PropertyBag o)
        {
            foreach (var kv in o.values) values[kv.Key] = kv.Value;
            foreach (var k in o.keywords) keywords.Add(k);
        }
    }

    public class Material : Object
    {
        PropertyBag bag = new PropertyBag();
        int bag_owner;
        // Instantiate copies a material member by member; the copy takes its own properties on first use.
        internal PropertyBag props
        {
            get
            {
                if (bag_owner != GetInstanceID()) { var b = new PropertyBag(); b.CopyFrom(bag); bag = b; bag_owner = GetInstanceID(); }
                return bag;
            }
        }
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            if (source == null) return;
            shader = source.shader; name = source.name; renderQueue_ = source.renderQueue_;
            props.CopyFrom(source.props);
        }
        public Shader shader { get; set; }
        int renderQueue_ = -1;

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }

        static string N(int id) => Shader.IDToName(id);
        public void SetFloat(string name, float value) => props.Set(name, value);
        public void SetColor(string name, Color value) => props.Set(name, value);
        public Color GetColor(string name) => props.Get(name, name == "_Color" ? Color.white : Color.clear);
        public void SetVector(string name, Vector4 value) => props.Set(name, value);
        public void SetTexture(string name, Texture value) => props.Set(name, value);
        public void SetTextureOffset(string name, Vector2 value) => props.Set(name + "_ST_offset", value);
        public Vector2 GetTextureOffset(string name) => props.Get(name + "_ST_offset", Vector2.zero);
    }

    public sealed class MaterialPropertyBlock
    {
        internal PropertyBag props = new PropertyBag();
        public void Clear() => props = new PropertyBag();
        static string N(int id) => Shader.IDToName(id);
    }
}
