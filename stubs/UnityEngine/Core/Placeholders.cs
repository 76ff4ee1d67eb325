// Stand-in internals (no Unity counterpart): fills serialized fields a lost scene/prefab wiring leaves null, as ENGINE_API.md says.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Placeholders
    {
        static readonly Dictionary<(int, Type), ScriptableObject> assets = new Dictionary<(int, Type), ScriptableObject>();
        static int depth;

        internal static void Reset() { assets.Clear(); depth = 0; }

        static bool IsGame(Type t) => t.Assembly != ObjectOps.stubs && t.Assembly != typeof(object).Assembly;

        internal static void Fill(Object owner, bool refs = true)
        {
            if (depth > 40) return;
            depth++;
            try
            {
                for (var t = owner.GetType(); t != null && IsGame(t); t = t.BaseType)
                    foreach (var f in ObjectOps.Fields(t))
                    {
                        if (!ObjectOps.Serialized(f)) continue;
                        var v = f.GetValue(owner);
                        if (v != null) continue;
                        // An object reference hidden from the inspector is set by code only: it stays null.
                        if (typeof(Object).IsAssignableFrom(f.FieldType) && f.IsDefined(typeof(HideInInspector), true)) continue;
                        v = Make(f.FieldType, f.Name, owner, refs, 0);
                        if (v != null) f.SetValue(owner, v);
                    }
            }
            catch (Exception e) { Debug.LogException(e); }
            finally { depth--; }
        }

        static object Make(Type ft, string name, Object owner, bool refs, int level)
        {
            if (ft == typeof(string)) return "";
            if (ft.IsArray) return ft.GetArrayRank() == 1 ? Array.CreateInstance(ft.GetElementType(), 0) : null;
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
            // Unity leaves an unassigned object reference null. Here, when refs is true, MakeRef
            // returns a placeholder GameObject, component, ScriptableObject or blank asset
            // instead.
            if (typeof(Object).IsAssignableFrom(ft)) return refs ? MakeRef(ft, name, owner) : null;
            if (ft.IsValueType || ft.IsAbstract || ft.IsInterface || !ft.IsDefined(typeof(SerializableAttribute), false) || ft.Assembly == typeof(object).Assembly
                || typeof(Delegate).IsAssignableFrom(ft) || ft.ContainsGenericParameters || level > 7) return null;
            object n;
            try { n = Activator.CreateInstance(ft, true); } catch (Exception) { return null; }
            if (IsGame(ft)) FillPlain(n, level + 1);
            return n;
        }
        // Nested [Serializable] data: strings, arrays, lists and nested classes; its object references stay null.
        static void FillPlain(object o, int level)
        {
            for (var t = o.GetType(); t != null && IsGame(t); t = t.BaseType)
                foreach (var f in ObjectOps.Fields(t))
                    if (ObjectOps.Serialized(f) && f.GetValue(o) == null)
                    {
                        var v = Make(f.FieldType, f.Name, null, false, level);
                        if (v != null) f.SetValue(o, v);
                    }
        }

        static GameObject OwnerGO(Object owner) => (owner as Component)?.go;

        static GameObject NewPlaceholder(string name, Object owner, bool rect)
        {
            var parent = OwnerGO(owner);
            var go = new GameObject(name, false, rect || parent?.transform is RectTransform ? typeof(RectTransform) : typeof(Transform));
            go.placeholder = true;
            if (parent != null)
            {
                if (parent.is_asset) { go.is_asset = true; ObjectOps.live.Remove(go); }
                go.transform.SetParent(parent.transform, false);
            }
            return go;
        }

        static Object MakeRef(Type ft, string name, Object owner)
        {
            if (ft == typeof(GameObject)) return NewPlaceholder(name, owner, false);
            if (ft == typeof(Object)) return null;
            if (ft.IsAbstract || ft.IsInterface || ft.ContainsGenericParameters) return null;
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (IsGame(ft))
                {
                    var og = OwnerGO(owner);
                    if (og != null) foreach (var c in og.components) if (!c.destroyed && ft.IsInstanceOfType(c)) return Loaded(c);
                    var found = ObjectOps.FindObjectOfType(ft, true);
                    if (found != null) return Loaded(found);
                }
                if (typeof(Transform).IsAssignableFrom(ft)) return NewPlaceholder(name, owner, ft == typeof(RectTransform)).transform;
                return Loaded(NewPlaceholder(name, owner, false).AddComponent(ft));
            }
            if (typeof(ScriptableObject).IsAssignableFrom(ft))
            {
                if (!IsGame(ft)) return Blank(ft, name);
                var og = OwnerGO(owner);
                var key = (og != null ? og.scene_of.handle : SceneManager.Current.handle, ft);
                if (assets.TryGetValue(key, out var so) && so) return so;
                so = ObjectOps.CreateScriptable(ft, null);
                if (so != null) { so.name = name; assets[key] = so; }
                return so;
            }
            return Blank(ft, name);
        }

        // Unity loads a whole scene before any Awake: a controller handed to another is filled first.
        static Object Loaded(Object c) { if (c is MonoBehaviour m && !m.core_awoken) Fill(m); return c; }

        // A blank art asset (Sprite, Texture2D, AudioClip, Material...) named after its field or path.
        internal static Object Blank(Type t, string name)
        {
            if (t.IsAbstract || t.IsInterface) return null;
            try
            {
                var o = (Object)Activator.CreateInstance(t, true);
                o.name = name;
                return o;
            }
            catch (Exception) { return null; }
        }
    }
}
