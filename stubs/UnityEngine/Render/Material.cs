// Stand-in for UnityEngine.Material, Shader and MaterialPropertyBlock (Unity engine): property bags; nothing is shaded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly List<string> idNames = new List<string>();
        internal static readonly PropertyBag globals = new PropertyBag();

        public Shader() { }
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!found.TryGetValue(name, out var s) || !s) found[name] = s = new Shader { name = name };
            return s;
        }
        public int maximumLOD { get; set; } = -1;
        public bool isSupported => true;
        public int renderQueue => 2000;

        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id)) { id = idNames.Count + 1; ids[name] = id; idNames.Add(name); }
                return id;
            }
        }
        internal static string IDToName(int id) => id > 0 && id <= idNames.Count ? idNames[id - 1] : "";

        public static void SetGlobalFloat(string name, float value) => globals.Set(name, value);
        public static void SetGlobalFloat(int id, float value) => globals.Set(IDToName(id), value);
        public static void SetGlobalInt(string name, int value) => globals.Set(name, (float)value);
        public static void SetGlobalInt(int id, int value) => globals.Set(IDToName(id), (float)value);
        public static void SetGlobalVector(string name, Vector4 value) => globals.Set(name, value);
        public static void SetGlobalVector(int id, Vector4 value) => globals.Set(IDToName(id), value);
        public static void SetGlobalColor(string name, Color value) => globals.Set(name, value);
        public static void SetGlobalColor(int id, Color value) => globals.Set(IDToName(id), value);
        public static void SetGlobalTexture(string name, Texture value) => globals.Set(name, value);
        public static void SetGlobalTexture(int id, Texture value) => globals.Set(IDToName(id), value);
        public static void SetGlobalMatrix(string name, Matrix4x4 value) => globals.Set(name, value);
        public static float GetGlobalFloat(string name) => globals.Get(name, 0f);
        public static int GetGlobalInt(string name) => (int)globals.Get(name, 0f);
        public static Vector4 GetGlobalVector(string name) => globals.Get(name, Vector4.zero);
        public static Color GetGlobalColor(string name) => globals.Get(name, Color.clear);
        public static Texture GetGlobalTexture(string name) => globals.Get<Texture>(name, null);
        public static void EnableKeyword(string keyword) => globals.keywords.Add(keyword);
        public static void DisableKeyword(string keyword) => globals.keywords.Remove(keyword);
        public static bool IsKeywordEnabled(string keyword) => globals.keywords.Contains(keyword);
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
        public int renderQueue { get => renderQueue_ >= 0 ? renderQueue_ : 2000; set => renderQueue_ = value; }
        public bool enableInstancing { get; set; }
        public int passCount => 1;
        public string[] shaderKeywords { get => new List<string>(props.keywords).ToArray(); set { props.keywords.Clear(); if (value != null) foreach (var k in value) props.keywords.Add(k); } }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

        static string N(int id) => Shader.IDToName(id);
        public bool HasProperty(string name) => props.Has(name) || name == "_Color" || name == "_MainTex";
        public bool HasProperty(int id) => HasProperty(N(id));
        public void SetFloat(string name, float value) => props.Set(name, value);
        public void SetFloat(int id, float value) => props.Set(N(id), value);
        public float GetFloat(string name) => props.Get(name, 0f);
        public float GetFloat(int id) => GetFloat(N(id));
        public void SetInt(string name, int value) => props.Set(name, (float)value);
        public void SetInt(int id, int value) => props.Set(N(id), (float)value);
        public int GetInt(string name) => (int)props.Get(name, 0f);
        public int GetInt(int id) => GetInt(N(id));
        public void SetInteger(string name, int value) => SetInt(name, value);
        public int GetInteger(string name) => GetInt(name);
        public void SetColor(string name, Color value) => props.Set(name, value);
        public void SetColor(int id, Color value) => props.Set(N(id), value);
        public Color GetColor(string name) => props.Get(name, name == "_Color" ? Color.white : Color.clear);
        public Color GetColor(int id) => GetColor(N(id));
        public void SetVector(string name, Vector4 value) => props.Set(name, value);
        public void SetVector(int id, Vector4 value) => props.Set(N(id), value);
        public Vector4 GetVector(string name) => props.Get(name, Vector4.zero);
        public Vector4 GetVector(int id) => GetVector(N(id));
        public void SetTexture(string name, Texture value) => props.Set(name, value);
        public void SetTexture(int id, Texture value) => props.Set(N(id), value);
        public Texture GetTexture(string name) => props.Get<Texture>(name, null);
        public Texture GetTexture(int id) => GetTexture(N(id));
        public void SetTextureOffset(string name, Vector2 value) => props.Set(name + "_ST_offset", value);
        public Vector2 GetTextureOffset(string name) => props.Get(name + "_ST_offset", Vector2.zero);
        public void SetTextureScale(string name, Vector2 value) => props.Set(name + "_ST_scale", value);
        public Vector2 GetTextureScale(string name) => props.Get(name + "_ST_scale", Vector2.one);
        public void SetMatrix(string name, Matrix4x4 value) => props.Set(name, value);
        public Matrix4x4 GetMatrix(string name) => props.Get(name, Matrix4x4.identity);
        public void SetFloatArray(string name, float[] values) => props.Set(name, values);
        public void SetVectorArray(string name, Vector4[] values) => props.Set(name, values);
        public void SetColorArray(string name, Color[] values) => props.Set(name, values);
        public void EnableKeyword(string keyword) => props.keywords.Add(keyword);
        public void DisableKeyword(string keyword) => props.keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => props.keywords.Contains(keyword);
        public void CopyPropertiesFromMaterial(Material mat) { if (mat != null) props.CopyFrom(mat.props); }
        public void SetPass(int pass) { }
        public void Lerp(Material start, Material end, float t) { }
    }

    public sealed class MaterialPropertyBlock
    {
        internal PropertyBag props = new PropertyBag();
        public bool isEmpty => props.values.Count == 0;
        public void Clear() => props = new PropertyBag();
        internal MaterialPropertyBlock Copy() { var b = new MaterialPropertyBlock(); b.props.CopyFrom(props); return b; }
        internal void CopyFrom(MaterialPropertyBlock o) => props.CopyFrom(o.props);
        static string N(int id) => Shader.IDToName(id);
        public void SetFloat(string name, float value) => props.Set(name, value);
        public void SetFloat(int id, float value) => props.Set(N(id), value);
        public float GetFloat(string name) => props.Get(name, 0f);
        public float GetFloat(int id) => GetFloat(N(id));
        public void SetInt(string name, int value) => props.Set(name, (float)value);
        public void SetInt(int id, int value) => props.Set(N(id), (float)value);
        public int GetInt(string name) => (int)props.Get(name, 0f);
        public void SetColor(string name, Color value) => props.Set(name, value);
        public void SetColor(int id, Color value) => props.Set(N(id), value);
        public Color GetColor(string name) => props.Get(name, Color.clear);
        public Color GetColor(int id) => GetColor(N(id));
        public void SetVector(string name, Vector4 value) => props.Set(name, value);
        public void SetVector(int id, Vector4 value) => props.Set(N(id), value);
        public Vector4 GetVector(string name) => props.Get(name, Vector4.zero);
        public void SetTexture(string name, Texture value) => props.Set(name, value);
        public void SetTexture(int id, Texture value) => props.Set(N(id), value);
        public Texture GetTexture(string name) => props.Get<Texture>(name, null);
        public void SetMatrix(string name, Matrix4x4 value) => props.Set(name, value);
        public void SetFloatArray(string name, float[] values) => props.Set(name, values);
        public void SetVectorArray(string name, Vector4[] values) => props.Set(name, values);
    }
}
