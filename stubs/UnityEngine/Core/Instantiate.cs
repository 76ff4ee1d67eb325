// Stand-in internals for UnityEngine.Object.Instantiate (Unity engine): clones an object tree field by field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static partial class ObjectOps
    {
        static readonly HashSet<Type> core_types = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(ScriptableObject), typeof(GameObject) };
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<Type, FieldInfo[]> field_cache = new Dictionary<Type, FieldInfo[]>();
        internal static FieldInfo[] Fields(Type t)
        {
            if (!field_cache.TryGetValue(t, out var a)) field_cache[t] = a = t.GetFields(Inst);
            return a;
        }

        internal static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.IsDefined(typeof(SerializeReference), true));

        internal static Object Instantiate(Object original, Transform parent, Vector3? pos, Quaternion? rot, bool world)
        {
            if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.go;
            if (src == null)
            {
                var copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) { CopyFields(original, copy, new Dictionary<Object, Object>()); scriptables.Add(so); }
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            var g = CloneTree(src, map, pairs);
            foreach (var (a, b) in pairs) CopyFields(a, b, map);
            g.name = src.name + "(Clone)";
            var tr = g.transform;
            if (src.transform.parent_tr != null && !src.is_asset && parent == null)
            {
                tr.localPosition = src.transform.position; tr.localRotation = src.transform.rotation; tr.localScale = src.transform.lossyScale;
            }
            if (parent != null)
            {
                // A prefab put under a UI parent is a UI prefab, whose root is a RectTransform.
                if (parent is RectTransform && !(tr is RectTransform) && src.is_asset) tr = SwapTransform(g, typeof(RectTransform));
                if (world && pos == null) { var wp = tr.position; var wr = tr.rotation; Attach(tr, parent); tr.position = wp; tr.rotation = wr; }
                else Attach(tr, parent);
            }
            if (pos != null) { tr.position = pos.Value; tr.rotation = rot.Value; }
            if (ActiveInHierarchy(g)) Activate(g);
            // A clone's inactive parts still hold the prefab's references before any Awake.
            foreach (var (_, b) in pairs) if (b is MonoBehaviour mb && !mb.core_awoken && !mb.destroyed) Placeholders.Fill(mb, !mb.go.code_made);
            return original is GameObject ? g : map[original];
        }
        static void Attach(Transform tr, Transform parent)
        {
            tr.parent_tr = parent;
            parent.children.Add(tr);
            if (!parent.go.is_asset) SetScene(tr.go, parent.go.scene_of);
        }
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name, false, src.transform.GetType());
            g.tag = src.tag; g.layer = src.layer; g.active_self = src.active_self; g.placeholder = src.placeholder; g.code_made = src.code_made; g.isStatic = src.isStatic;
            map[src] = g;
            Transform s = src.transform, d = g.transform;
            map[s] = d;
            d.localPosition = s.localPosition; d.localRotation = s.localRotation; d.localScale = s.localScale;
            if (s is RectTransform rs && d is RectTransform rd) { rd.anchorMin = rs.anchorMin; rd.anchorMax = rs.anchorMax; rd.pivot = rs.pivot; rd.sizeDelta = rs.sizeDelta; }
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = CreateComponent(g, c.GetType());
                if (c is Behaviour b) ((Behaviour)n).enabled_flag = b.enabled_flag;
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var ch in s.children)
            {
                if (ch.destroyed) continue;
                var cg = CloneTree(ch.go, map, pairs);
                cg.transform.parent_tr = d;
                d.children.Add(cg.transform);
            }
            return g;
        }

        static readonly object Keep = new object();
        // Game fields: Unity's serialized ones, deep; stand-in fields: plain state, lists copied.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            for (var t = src.GetType(); t != null && t != typeof(object) && !core_types.Contains(t); t = t.BaseType)
            {
                bool stub = t.Assembly == stubs;
                foreach (var f in Fields(t))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (!stub && !Serialized(f)) continue;
                    var v = stub ? CopyStub(f.GetValue(src), map) : CopyValue(f.GetValue(src), map, depth);
                    if (v != Keep) f.SetValue(dst, v);
                }
            }
        }
        static object Remap(Object o, Dictionary<Object, Object> map) => (object)o != null && map.TryGetValue(o, out var r) ? r : o;
        static object CopyStub(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return Remap(o, map);
            var vt = v.GetType();
            if (vt.IsValueType || v is string) return v;
            if (v is Array a && !vt.GetElementType().IsArray)
            {
                var n = Array.CreateInstance(vt.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = a.GetValue(i); n.SetValue(e is Object eo ? Remap(eo, map) : e, i); }
                return n;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(vt);
                foreach (var e in (IList)v) n.Add(e is Object eo ? Remap(eo, map) : e);
                return n;
            }
            return Keep;
        }
        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return Remap(o, map);
            var vt = v.GetType();
            if (vt.IsValueType || v is string) return v;
            if (depth > 10) return Keep;
            if (v is Array a && a.Rank == 1)
            {
                var n = Array.CreateInstance(vt.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), map, depth + 1); if (e != Keep) n.SetValue(e, i); }
                return n;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(vt);
                foreach (var x in (IList)v) { var e = CopyValue(x, map, depth + 1); n.Add(e == Keep ? null : e); }
                return n;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false) && vt.Assembly != stubs && vt.Assembly != typeof(object).Assembly && !vt.IsAbstract)
            {
                object n;
                try { n = Activator.CreateInstance(vt, true); }
                catch (MissingMethodException) { n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt); }
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return Keep;
        }
    }
}
