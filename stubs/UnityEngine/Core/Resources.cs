// Stand-in for UnityEngine.Resources (Unity engine): text, .asset JSON, .prefab component lists and blank art under Resources.Root; .asset files also in the Resources folders under Application.dataPath (the editor's Assets).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly string[] text_exts = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static void Reset() => cache.Clear();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            path = path.Replace('\\', '/').Trim().Trim('/');
            var t = systemTypeInstance ?? typeof(Object);
            string full = Path.Combine(Root, path);
            if (t == typeof(Object))
                return (Object)LoadAsset(path, t) ?? (Object)LoadText(path) ?? LoadPrefab(path);
            if (t == typeof(GameObject)) return LoadPrefab(path);
            if (typeof(Component).IsAssignableFrom(t)) return LoadPrefab(path).GetComponent(t);
            // Text files are looked for only under Root, not in the editor's Resources folders.
            // Unity searches every Resources folder in the project.
            if (typeof(TextAsset).IsAssignableFrom(t)) return LoadText(path);
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return LoadAsset(path, t);
            string key = path + "|" + t.FullName;
            if (cache.TryGetValue(key, out var o) && o) return o;
            // For a type that Placeholders.Blank handles, the stub returns a blank object named
            // after the last part of the path, whether or not any file exists. Unity returns null
            // for a path that has no asset.
            o = Placeholders.Blank(t, Path.GetFileName(path));
            if (o != null) cache[key] = o;
            return o;
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var l = new List<T>();
            foreach (var o in LoadAll(path, typeof(T))) if (o is T x) l.Add(x);
            return l.ToArray();
        }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = (path ?? "").Replace('\\', '/').Trim().Trim('/');
            string dir = Path.Combine(Root, path);
            var l = new List<Object>();
            if (!Directory.Exists(dir) && AssetRoots().TrueForAll(r => !Directory.Exists(Path.Combine(r, path)))) { var one = File.Exists(dir) || Exists(path) ? Load(path, systemTypeInstance) : null; if (one != null) l.Add(one); return l.ToArray(); }
            var seen = new HashSet<string>();
            foreach (var root in AssetRoots())
            {
                if (!Directory.Exists(Path.Combine(root, path))) continue;
                var files = Directory.GetFiles(Path.Combine(root, path), "*", SearchOption.AllDirectories);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (var f in files)
                {
                    string ext = Path.GetExtension(f).ToLowerInvariant();
                    if (ext != ".asset" && ext != ".prefab" && Array.IndexOf(text_exts, ext) < 0) continue;
                    string rel = Path.GetRelativePath(root, f).Replace('\\', '/');
                    rel = rel.Substring(0, rel.Length - ext.Length);
                    if (!seen.Add(rel + ext) || root != (ext == ".asset" ? AssetFile(rel + ext).root : Root)) continue;
                    Object o = ext == ".asset" ? LoadAsset(rel, systemTypeInstance) : ext == ".prefab" ? (systemTypeInstance.IsAssignableFrom(typeof(GameObject)) ? LoadPrefab(rel) : null) : (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) ? LoadText(rel) : null);
                    if (o != null && systemTypeInstance.IsInstanceOfType(o)) l.Add(o);
                }
            }
            return l.ToArray();
        }
        // The editor's Resources folders under Assets (here Application.dataPath; the map editor saves
        // there) come before the build's Root for .asset files.
        static List<string> AssetRoots()
        {
            var l = new List<string>();
            if (Directory.Exists(Application.dataPath)) l.AddRange(Directory.GetDirectories(Application.dataPath, "Resources", SearchOption.AllDirectories));
            l.Add(Root);
            return l;
        }
        static (string root, string file) AssetFile(string rel)
        {
            foreach (var r in AssetRoots()) if (File.Exists(Path.Combine(r, rel))) return (r, Path.Combine(r, rel));
            return (Root, Path.Combine(Root, rel));
        }
        static bool Exists(string path) => File.Exists(AssetFile(path + ".asset").file) || File.Exists(Path.Combine(Root, path + ".prefab"));

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var l = new List<T>(ObjectOps.FindObjectsOfType<T>(true));
            foreach (var o in cache.Values)
            {
                if (!o) continue;
                if (o is GameObject g)
                {
                    if (typeof(T) == typeof(GameObject)) l.Add((T)(Object)g);
                    else foreach (var c in g.GetComponentsInChildren(typeof(T), true)) l.Add((T)(Object)c);
                }
                else if (o is T x && !l.Contains(x)) l.Add(x);
            }
            return l.ToArray();
        }

        static TextAsset LoadText(string path)
        {
            string key = path + "|text";
            if (cache.TryGetValue(key, out var o)) return (TextAsset)o;
            foreach (var ext in text_exts)
            {
                string f = Path.Combine(Root, path + ext);
                if (!File.Exists(f)) continue;
                var ta = new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
                cache[key] = ta;
                return ta;
            }
            return null;
        }

        // <path>.prefab: one component class name a line; "child/path/Class" puts it on a child object;
        // "[child/path/]field=a,b" wires a field (Engine.Wire); "child/path/-": that child starts inactive.
        static GameObject LoadPrefab(string path)
        {
            string key = path + "|prefab";
            if (cache.TryGetValue(key, out var o) && o) return (GameObject)o;
            string f = Path.Combine(Root, path + ".prefab");
            var go = new GameObject(Path.GetFileName(path), true, typeof(Transform));
            if (File.Exists(f))
            {
                foreach (var raw in File.ReadAllLines(f))
                {
                    string line = raw.Trim();
                    if (line.Length == 0 || line.StartsWith("#")) continue;
                    var target = go;
                    int eq = line.IndexOf('=');
                    string values = eq >= 0 ? line.Substring(eq + 1) : null;
                    if (eq >= 0) line = line.Substring(0, eq);
                    int slash = line.LastIndexOf('/');
                    if (slash >= 0)
                    {
                        foreach (var part in line.Substring(0, slash).Split('/'))
                        {
                            var ch = target.transform.Find(part);
                            if (ch == null)
                            {
                                var cg = new GameObject(part, true, typeof(Transform));
                                cg.transform.SetParent(target.transform, false);
                                ch = cg.transform;
                            }
                            target = ch.gameObject;
                        }
                        line = line.Substring(slash + 1);
                    }
                    if (line == "-" && values == null) { target.SetActive(false); continue; }
                    if (line.Length == 0) continue;
                    if (values != null)
                    {
                        // "[child/path/]field=a,b": the field of the object's component that has it.
                        var owner = System.Array.Find(target.GetComponents<Component>(), c => c.GetType().GetField(line, All) != null);
                        if (owner == null) Debug.LogError("Resources: prefab " + path + ": no field " + line);
                        else Engine.Wire(owner, line, values);
                        continue;
                    }
                    var t = ObjectOps.FindType(line);
                    if (t == null) Debug.LogError("Resources: prefab " + path + ": no class " + line);
                    else target.AddComponent(t);
                }
            }
            else go.placeholder = true;
            cache[key] = go;
            return go;
        }

        // <path>.asset: JSON of the serialized fields, "$type" naming the class.
        static ScriptableObject LoadAsset(string path, Type t)
        {
            string key = path + "|asset";
            if (cache.TryGetValue(key, out var o) && o) return t.IsInstanceOfType(o) ? (ScriptableObject)o : null;
            string f = AssetFile(path + ".asset").file;
            if (!File.Exists(f)) return null;
            using var doc = JsonDocument.Parse(File.ReadAllText(f));
            var root = doc.RootElement;
            var type = root.TryGetProperty("$type", out var tn) ? ObjectOps.FindType(tn.GetString()) : t;
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type)) { Debug.LogError("Resources: " + path + ".asset: unknown type"); return null; }
            if (!t.IsAssignableFrom(type)) return null;
            var so = ObjectOps.CreateScriptable(type, Path.GetFileName(path), s => Populate(s, root));
            cache[key] = so;
            return so;
        }

        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static void Populate(object target, JsonElement obj)
        {
            foreach (var p in obj.EnumerateObject())
            {
                if (p.Name == "$type") continue;
                FieldInfo fi = null;
                for (var t = target.GetType(); t != null && fi == null; t = t.BaseType)
                    fi = t.GetField(p.Name, All | BindingFlags.DeclaredOnly);
                // Every instance field with a matching name is set, private ones included, with no
                // check for SerializeField. Unity's serializer fills only public fields and fields
                // marked SerializeField.
                if (fi != null && !fi.IsStatic && !fi.IsLiteral) { var v = Read(p.Value, fi.FieldType); if (v != null || !fi.FieldType.IsValueType) fi.SetValue(target, v); continue; }
                // When no field has the name, a writable, non-indexed property with that name is
                // set instead. Unity's serializer never writes properties.
                var pi = target.GetType().GetProperty(p.Name, All);
                if (pi != null && pi.CanWrite && pi.GetIndexParameters().Length == 0) { var v = Read(p.Value, pi.PropertyType); if (v != null || !pi.PropertyType.IsValueType) pi.SetValue(target, v); }
            }
        }
        static object Read(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            var ut = Nullable.GetUnderlyingType(t);
            if (ut != null) t = ut;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive || t == typeof(decimal))
            {
                if (e.ValueKind == JsonValueKind.String) return Convert.ChangeType(e.GetString(), t, CultureInfo.InvariantCulture);
                if (t == typeof(float) || t == typeof(double) || t == typeof(decimal)) return Convert.ChangeType(e.GetDouble(), t);
                return Convert.ChangeType(e.TryGetInt64(out long li) ? li : (long)Math.Round(e.GetDouble()), t);
            }
            if (t.IsArray)
            {
                var et = t.GetElementType();
                var a = Array.CreateInstance(et, e.GetArrayLength());
                int i = 0;
                foreach (var x in e.EnumerateArray()) a.SetValue(Read(x, et), i++);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                var et = t.GetGenericArguments()[0];
                foreach (var x in e.EnumerateArray()) l.Add(Read(x, et));
                return l;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (e.ValueKind != JsonValueKind.String) return null;
                var o = Load(e.GetString(), t);
                return o != null && t.IsInstanceOfType(o) ? o : null;
            }
            if (e.ValueKind != JsonValueKind.Object || t.IsAbstract || t.IsInterface) return null;
            object n;
            try { n = Activator.CreateInstance(t, true); } catch (Exception) { return null; }
            Populate(n, e);
            return n;
        }
    }
}
