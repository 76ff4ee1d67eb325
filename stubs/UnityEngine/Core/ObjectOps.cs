// Stand-in internals for UnityEngine (Unity engine): object registry, lifecycle callbacks, find, instantiate, destroy.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static partial class ObjectOps
    {
        [ThreadStatic] internal static GameObject constructing;
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        static readonly List<(Object obj, float due)> destroy_queue = new List<(Object, float)>();
        internal static readonly Assembly stubs = typeof(Object).Assembly;

        // ---- lifecycle hooks, found by name on the script's class chain
        internal sealed class Hooks
        {
            public Func<object, object> Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationQuit;
        }
        static readonly Dictionary<Type, Hooks> hooks = new Dictionary<Type, Hooks>();
        internal static MethodInfo FindMethod(Type t, string name, int args)
        {
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition) return m;
            return null;
        }
        static Func<object, object> Compile(Type t, string name)
        {
            var m = FindMethod(t, name, 0);
            if (m == null) return null;
            var p = Expression.Parameter(typeof(object));
            Expression call = Expression.Call(Expression.Convert(p, m.DeclaringType), m);
            call = m.ReturnType == typeof(void) ? Expression.Block(call, Expression.Constant(null)) : Expression.Convert(call, typeof(object));
            return Expression.Lambda<Func<object, object>>(call, p).Compile();
        }
        internal static Hooks HooksOf(Type t)
        {
            if (hooks.TryGetValue(t, out var h)) return h;
            h = new Hooks
            {
                Awake = Compile(t, "Awake"), OnEnable = Compile(t, "OnEnable"), Start = Compile(t, "Start"), Update = Compile(t, "Update"),
                LateUpdate = Compile(t, "LateUpdate"), FixedUpdate = Compile(t, "FixedUpdate"), OnDisable = Compile(t, "OnDisable"),
                OnDestroy = Compile(t, "OnDestroy"), OnApplicationQuit = Compile(t, "OnApplicationQuit")
            };
            hooks[t] = h;
            return h;
        }
        internal static object Call(Func<object, object> f, object target)
        {
            if (f == null) return null;
            try { return f(target); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        static void DoAwake(MonoBehaviour mb)
        {
            mb.core_awoken = true;
            // Stub-only step: before the Awake hook runs, serialized fields that are still null
            // get placeholder values, and the Engine.Inspector callback runs. Object references
            // are filled too, unless the GameObject was made by code. Unity does neither and
            // leaves unassigned references null.
            Placeholders.Fill(mb, !mb.go.code_made);
            if (Engine.Inspector != null) try { Engine.Inspector(mb); } catch (Exception e) { Debug.LogException(e); }
            Call(HooksOf(mb.GetType()).Awake, mb);
        }
        static void DoEnable(MonoBehaviour mb) { mb.core_enabled = true; Call(HooksOf(mb.GetType()).OnEnable, mb); }
        static void DoDisable(MonoBehaviour mb) { mb.core_enabled = false; Call(HooksOf(mb.GetType()).OnDisable, mb); }

        // ---- registry
        internal static void Register(GameObject go, Type transformType)
        {
            var t = (Transform)CreateComponent(go, transformType ?? typeof(Transform));
            go.SetTransform(t);
            if (!go.is_asset) { go.scene_of = SceneManager.Current; live.Add(go); }
        }
        internal static IEnumerable<GameObject> AllLive() => live.ToArray();
        static readonly Dictionary<string, Type> type_cache = new Dictionary<string, Type>();
        internal static Type FindType(string n)
        {
            if (string.IsNullOrEmpty(n)) return null;
            if (type_cache.TryGetValue(n, out var hit)) return hit;
            var r = LookUpType(n);
            if (r != null) type_cache[n] = r;
            return r;
        }
        static Type LookUpType(string n)
        {
            var t = Type.GetType(n);
            if (t != null) return t;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = a.GetType(n);
                if (t != null) return t;
            }
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] ts;
                try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types; }
                foreach (var x in ts) if (x != null && x.Name == n && typeof(Object).IsAssignableFrom(x)) return x;
            }
            return null;
        }

        // ---- activity
        internal static bool ActiveInHierarchy(GameObject go)
        {
            if (go.is_asset || go.destroyed) return false;
            for (var t = go.transform; t != null; t = t.parent_tr) if (!t.go.active_self) return false;
            return true;
        }
        // A prefab asset's children are searched by their own active flags, as in Unity.
        static bool Searchable(GameObject go)
        {
            if (!go.is_asset) return ActiveInHierarchy(go);
            for (var t = go.transform; t != null; t = t.parent_tr) if (!t.go.active_self) return false;
            return !go.destroyed;
        }
        internal static void SetActive(GameObject go, bool v)
        {
            if (go.active_self == v) return;
            bool was = ActiveInHierarchy(go);
            go.active_self = v;
            Changed(go, was);
        }
        static void Changed(GameObject go, bool was)
        {
            bool now = ActiveInHierarchy(go);
            if (was == now) return;
            if (now) Activate(go); else Deactivate(go);
        }
        static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (!ActiveInHierarchy(go)) return;
                if (!mb.core_awoken) DoAwake(mb);
                if (mb.enabled_flag && !mb.core_enabled && !mb.destroyed && ActiveInHierarchy(go)) DoEnable(mb);
            }
            foreach (var ch in go.transform.children.ToArray())
                if (ch.go.active_self && !ch.destroyed && ActiveInHierarchy(ch.go)) Activate(ch.go);
        }
        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    Scheduler.StopAll(mb);
                    if (mb.core_enabled) DoDisable(mb);
                }
            foreach (var ch in go.transform.children.ToArray())
                if (ch.go.active_self && !ch.destroyed) Deactivate(ch.go);
        }
        internal static void SetEnabled(Behaviour b, bool v)
        {
            if (b.enabled_flag == v) return;
            b.enabled_flag = v;
            if (!(b is MonoBehaviour mb) || b.go == null || !ActiveInHierarchy(b.go) || mb.destroyed) return;
            if (v) { if (mb.core_awoken && !mb.core_enabled) DoEnable(mb); }
            else if (mb.core_enabled) DoDisable(mb);
        }
        internal static void OnParentChanged(Transform t, bool was)
        {
            var go = t.go;
            if (go == null || go.is_asset) return;
            if (t.parent_tr != null && !t.parent_tr.go.is_asset) SetScene(go, t.parent_tr.go.scene_of);
            Changed(go, was);
        }
        static void SetScene(GameObject go, Scene s)
        {
            go.scene_of = s;
            foreach (var c in go.transform.children) SetScene(c.go, s);
        }

        // ---- components
        static Component CreateComponent(GameObject go, Type t)
        {
            var prev = constructing;
            constructing = go;
            try
            {
                var c = (Component)Activator.CreateInstance(t, true);
                c.go = go;
                go.components.Add(c);
                if (c is MonoBehaviour mb && !go.is_asset) behaviours.Add(mb);
                return c;
            }
            finally { constructing = prev; }
        }
        internal static Component AddComponent(GameObject go, Type t)
        {
            if (t == null || !typeof(Component).IsAssignableFrom(t)) { Debug.LogError("AddComponent asking for invalid type"); return null; }
            if (typeof(Transform).IsAssignableFrom(t))
            {
                if (t.IsInstanceOfType(go.transform)) return go.transform;
                if (t == typeof(RectTransform)) return SwapTransform(go, t);
                return null;
            }
            if (t.IsAbstract || t.IsInterface || t.ContainsGenericParameters) { Debug.LogError("Cannot add component of abstract type " + t.Name); return null; }
            foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (r != null && FindOn(go, r) == null) AddComponent(go, r);
            var c = CreateComponent(go, t);
            if (go.is_asset) Placeholders.Fill(c, false);
            if (c is MonoBehaviour mb && ActiveInHierarchy(go))
            {
                if (!mb.core_awoken) DoAwake(mb);
                if (mb.enabled_flag && !mb.destroyed && !mb.core_enabled && ActiveInHierarchy(go)) DoEnable(mb);
            }
            return c;
        }
        static Transform SwapTransform(GameObject go, Type t)
        {
            var old = go.transform;
            go.components.Remove(old);
            var n = (Transform)CreateComponent(go, t);
            go.components.Remove(n);
            go.components.Insert(0, n);
            n.localPosition = old.localPosition; n.localRotation = old.localRotation; n.localScale = old.localScale;
            n.parent_tr = old.parent_tr;
            if (old.parent_tr != null) { var l = old.parent_tr.children; l[l.IndexOf(old)] = n; }
            foreach (var ch in old.children) { ch.parent_tr = n; n.children.Add(ch); }
            old.children.Clear();
            old.destroyed = true;
            go.SetTransform(n);
            return n;
        }
        static Component FindOn(GameObject go, Type t)
        {
            foreach (var c in go.components) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
            return null;
        }
        static bool Addable(Type t) => t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters;
        internal static Component GetComponent(GameObject go, Type t)
        {
            if (t == null) return null;
            var c = FindOn(go, t);
            // Unity's GetComponent never adds anything. Here, a placeholder GameObject that lacks
            // the component gets one added and returned, and GetComponentInChildren below does the
            // same.
            if (c == null && go.placeholder && Addable(t)) c = AddComponent(go, t);
            return c;
        }
        internal static Component GetComponentInChildren(GameObject go, Type t, bool inactive)
        {
            var c = InChildren(go, t, inactive);
            if (c == null && go.placeholder && Addable(t)) c = AddComponent(go, t);
            return c;
        }
        static Component InChildren(GameObject go, Type t, bool inactive)
        {
            if (!inactive && !Searchable(go)) return null;
            var c = FindOn(go, t);
            if (c != null) return c;
            foreach (var ch in go.transform.children.ToArray())
            {
                c = InChildren(ch.go, t, inactive);
                if (c != null) return c;
            }
            return null;
        }
        internal static Component GetComponentInParent(GameObject go, Type t, bool inactive)
        {
            for (var tr = go.transform; tr != null; tr = tr.parent_tr)
            {
                if (!inactive && !ActiveInHierarchy(tr.go)) continue;
                var c = FindOn(tr.go, t);
                if (c != null) return c;
            }
            return null;
        }
        internal static List<Component> GetComponents(GameObject go, Type t, bool children, bool parents, bool inactive)
        {
            var l = new List<Component>();
            if (children) Collect(go, t, inactive, l);
            else if (parents)
            {
                for (var tr = go.transform; tr != null; tr = tr.parent_tr)
                    if (inactive || ActiveInHierarchy(tr.go))
                        foreach (var c in tr.go.components) if (!c.destroyed && t.IsInstanceOfType(c)) l.Add(c);
            }
            else foreach (var c in go.components) if (!c.destroyed && t.IsInstanceOfType(c)) l.Add(c);
            return l;
        }
        static void Collect(GameObject go, Type t, bool inactive, List<Component> l)
        {
            if (!inactive && !Searchable(go)) return;
            foreach (var c in go.components) if (!c.destroyed && t.IsInstanceOfType(c)) l.Add(c);
            foreach (var ch in go.transform.children) Collect(ch.go, t, inactive, l);
        }
        internal static T[] Cast<T>(List<Component> l)
        {
            var a = new T[l.Count];
            for (int i = 0; i < a.Length; i++) a[i] = (T)(object)l[i];
            return a;
        }

        // ---- messages
        internal static void SendMessage(GameObject go, string m, object v, bool hasArg, bool upwards)
        {
            for (var tr = go.transform; tr != null; tr = upwards ? tr.parent_tr : null) Send(tr.go, m, v, hasArg);
        }
        internal static void Broadcast(GameObject go, string m, object v, bool hasArg)
        {
            if (!ActiveInHierarchy(go)) return;
            Send(go, m, v, hasArg);
            foreach (var ch in go.transform.children.ToArray()) Broadcast(ch.go, m, v, hasArg);
        }
        static void Send(GameObject go, string m, object v, bool hasArg)
        {
            if (!ActiveInHierarchy(go)) return;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                var mi = (hasArg ? FindMethod(c.GetType(), m, 1) : null) ?? FindMethod(c.GetType(), m, 0);
                // A component without a matching method is skipped with no log. Unity's
                // SendMessage, with its default RequireReceiver option, logs an error when no
                // component receives the message.
                if (mi == null) continue;
                try { mi.Invoke(c, mi.GetParameters().Length == 1 ? new[] { v } : null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }

        // ---- find
        internal static GameObject FindGameObject(string n)
        {
            if (n == null) return null;
            string[] parts = n.Split('/');
            bool rooted = n.StartsWith("/");
            foreach (var g in live)
            {
                if (!ActiveInHierarchy(g) || g.name != parts[parts.Length - 1]) continue;
                var tr = g.transform; bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    if (parts[i].Length == 0 && i == 0) break;
                    tr = tr.parent_tr;
                    ok = tr != null && tr.go.name == parts[i];
                }
                if (ok && rooted && tr.parent_tr != null) ok = false;
                if (ok) return g;
            }
            return null;
        }
        internal static GameObject FindWithTag(string t)
        {
            // Tags are compared as plain strings, so a tag that is not defined gives null in this
            // stub, unlike Unity, which throws for an undefined tag.
            foreach (var g in live) if (g.tag == t && ActiveInHierarchy(g)) return g;
            return null;
        }
        static List<Object> FindAll(Type t, bool inactive, bool first)
        {
            var l = new List<Object>();
            if (typeof(ScriptableObject).IsAssignableFrom(t))
                foreach (var s in scriptables) { if (!s.destroyed && t.IsInstanceOfType(s)) { l.Add(s); if (first) return l; } }
            bool gos = t.IsAssignableFrom(typeof(GameObject)), comps = typeof(Component).IsAssignableFrom(t) || t.IsInterface || t == typeof(Object);
            foreach (var g in live)
            {
                if (g.destroyed || (!inactive && !ActiveInHierarchy(g))) continue;
                if (gos) { l.Add(g); if (first) return l; }
                if (comps)
                    foreach (var c in g.components)
                        if (!c.destroyed && t.IsInstanceOfType(c)) { l.Add(c); if (first) return l; }
            }
            return l;
        }
        internal static Object FindObjectOfType(Type t, bool inactive) { var l = FindAll(t, inactive, true); return l.Count > 0 ? l[0] : null; }
        internal static T[] FindObjectsOfType<T>(bool inactive) where T : Object
        {
            var l = FindAll(typeof(T), inactive, false);
            var a = new T[l.Count];
            for (int i = 0; i < a.Length; i++) a[i] = (T)l[i];
            return a;
        }
        internal static Object[] FindObjectsOfType(Type t, bool inactive) => FindAll(t, inactive, false).ToArray();

        // ---- scriptable objects
        internal static ScriptableObject CreateScriptable(Type t, string name, Action<ScriptableObject> populate = null)
        {
            if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t) || t.IsAbstract) { Debug.LogError("Instance of " + t + " couldn't be created"); return null; }
            var so = (ScriptableObject)Activator.CreateInstance(t, true);
            if (name != null) so.name = name;
            scriptables.Add(so);
            if (populate != null) try { populate(so); } catch (Exception e) { Debug.LogException(e); }
            // Unlike Unity's ScriptableObject.CreateInstance, serialized fields that are still
            // null, object references included, are filled with placeholder values before Awake
            // and OnEnable run.
            Placeholders.Fill(so);
            var h = HooksOf(t);
            Call(h.Awake, so);
            Call(h.OnEnable, so);
            return so;
        }

        // ---- destroy
        internal static void Destroy(Object o, float t)
        {
            if ((object)o == null || o.destroyed) return;
            if (o is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            destroy_queue.Add((o, Time.time + Math.Max(0f, t)));
        }
        internal static void DestroyImmediate(Object o)
        {
            if ((object)o == null || o.destroyed) return;
            if (o is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            DestroyNow(o);
        }
        // Called at the end of a frame: destroys the objects whose time has come.
        internal static void FlushDestroyQueue(bool all)
        {
            for (int i = 0; i < destroy_queue.Count;)
            {
                var (o, due) = destroy_queue[i];
                if (all || due <= Time.t) { destroy_queue.RemoveAt(i); DestroyNow(o); }
                else i++;
            }
        }
        internal static void DestroyNow(Object o)
        {
            if ((object)o == null || o.destroyed || o.dying) return;
            o.dying = true;
            if (o is GameObject go)
            {
                var tree = new List<GameObject>();
                Tree(go, tree);
                foreach (var g in tree) { g.dying = true; foreach (var c in g.components) c.dying = true; }
                if (ActiveInHierarchy(go))
                    foreach (var g in tree)
                        foreach (var c in g.components.ToArray())
                            if (c is MonoBehaviour mb && mb.core_enabled && !mb.destroyed) DoDisable(mb);
                foreach (var g in tree)
                    foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.core_awoken && !mb.destroyed) Call(HooksOf(mb.GetType()).OnDestroy, mb);
                go.transform.parent_tr?.children.Remove(go.transform);
                foreach (var g in tree)
                {
                    g.destroyed = true;
                    live.Remove(g);
                    foreach (var c in g.components)
                    {
                        c.destroyed = true;
                        if (c is MonoBehaviour mb) { behaviours.Remove(mb); Scheduler.Forget(mb); }
                    }
                }
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.core_enabled) DoDisable(mb);
                    if (mb.core_awoken) Call(HooksOf(mb.GetType()).OnDestroy, mb);
                    behaviours.Remove(mb);
                    Scheduler.Forget(mb);
                }
                c.go?.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                if (o is ScriptableObject so)
                {
                    var h = HooksOf(so.GetType());
                    Call(h.OnDisable, so);
                    Call(h.OnDestroy, so);
                    scriptables.Remove(so);
                }
                o.destroyed = true;
            }
        }
        static void Tree(GameObject go, List<GameObject> l)
        {
            l.Add(go);
            foreach (var ch in go.transform.children) Tree(ch.go, l);
        }
        internal static void DontDestroyOnLoad(Object o)
        {
            var go = o as GameObject ?? (o as Component)?.go;
            if (go == null || go.is_asset) return;
            if (go.transform.parent_tr != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            SetScene(go, SceneManager.DontDestroyScene);
        }

        // ---- player loop pieces
        internal static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (var mb in behaviours.ToArray())
                {
                    if (mb.core_started || !mb.core_awoken || !mb.core_enabled || mb.destroyed || !ActiveInHierarchy(mb.go)) continue;
                    mb.core_started = true; any = true;
                    var r = Call(HooksOf(mb.GetType()).Start, mb);
                    if (r is System.Collections.IEnumerator e && !mb.destroyed) mb.StartCoroutine(e);
                }
            }
        }
        internal static void RunPhase(int which)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (!mb.core_started || !mb.core_enabled || mb.destroyed) continue;
                var h = HooksOf(mb.GetType());
                var f = which == 0 ? h.FixedUpdate : which == 1 ? h.Update : which == 2 ? h.LateUpdate : h.OnApplicationQuit;
                if (f != null && ActiveInHierarchy(mb.go)) Call(f, mb);
            }
        }
        internal static void Reset()
        {
            foreach (var g in live.ToArray()) if (g.transform.parent_tr == null) DestroyNow(g);
            foreach (var g in live.ToArray()) DestroyNow(g);
            foreach (var s in scriptables.ToArray()) DestroyNow(s);
            live.Clear(); behaviours.Clear(); scriptables.Clear(); destroy_queue.Clear();
            Placeholders.Reset();
        }
    }
}
