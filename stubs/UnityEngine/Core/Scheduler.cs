// Stand-in internals for MonoBehaviour coroutines and Invoke timers (Unity engine), run by Engine.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scheduler
    {
        sealed class Routine
        {
            public MonoBehaviour owner; public IEnumerator root; public string method; public Coroutine handle;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait; public float until; public int frame, seq; public bool done;
        }
        sealed class Timer { public MonoBehaviour owner; public string method; public float due, rate; public bool done; }

        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Timer> timers = new List<Timer>();
        static int seq;

        internal const int Fixed = 0, Normal = 1, EndOfFrame = 2;

        internal static Coroutine Start(MonoBehaviour o, IEnumerator r, string name)
        {
            if (r == null) throw new NullReferenceException("routine is null");
            if (o.destroyed || o.go == null || !o.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be core_started because the the game object '" + o.name + "' is inactive!");
                return null;
            }
            var c = new Routine { owner = o, root = r, method = name, handle = new Coroutine() };
            c.handle.state = c;
            c.stack.Push(r);
            routines.Add(c);
            Advance(c);
            return c.handle;
        }
        internal static Coroutine StartByName(MonoBehaviour o, string m, object v)
        {
            var mi = ObjectOps.FindMethod(o.GetType(), m, v == null ? 0 : 1) ?? ObjectOps.FindMethod(o.GetType(), m, 1) ?? ObjectOps.FindMethod(o.GetType(), m, 0);
            if (mi == null) { Debug.LogError("Coroutine '" + m + "' couldn't be core_started!"); return null; }
            object r;
            try { r = mi.Invoke(o, mi.GetParameters().Length == 1 ? new[] { v } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            return r is IEnumerator e2 ? Start(o, e2, m) : null;
        }

        static void Advance(Routine r)
        {
            r.wait = null;
            while (!r.done)
            {
                if (r.stack.Count == 0) { r.done = true; break; }
                var top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); r.done = true; break; }
                if (r.done) break;
                if (!more) { r.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator e3) { r.stack.Push(e3); continue; }
                r.wait = y; r.frame = Time.frames; r.seq = seq;
                if (y is WaitForSeconds w) r.until = Time.t + w.seconds;
                break;
            }
            if (r.done) routines.Remove(r);
        }

        static bool Ready(Routine r, int phase, int phase_seq)
        {
            switch (r.wait)
            {
                case WaitForEndOfFrame _: return phase == EndOfFrame && r.seq < phase_seq;
                case WaitForFixedUpdate _: return phase == Fixed && r.seq < phase_seq;
                case WaitForSeconds _: return phase == Normal && Time.t >= r.until && r.frame < Time.frames;
                case Coroutine c: return phase == Normal && (c.state as Routine)?.done != false;
                case AsyncOperation a: return phase == Normal && a.isDone;
                default: return phase == Normal && r.frame < Time.frames;
            }
        }

        internal static void Tick(int phase)
        {
            int s = ++seq;
            foreach (var r in routines.ToArray())
            {
                if (r.done) continue;
                if (r.owner.destroyed || !r.owner.go.activeInHierarchy) { Kill(r); continue; }
                if (Ready(r, phase, s)) Advance(r);
            }
        }

        static void Kill(Routine r) { r.done = true; routines.Remove(r); }
        internal static void Stop(MonoBehaviour o, object which)
        {
            if (which == null) return;
            foreach (var r in routines.ToArray())
                if (r.owner == (object)o && (r.root == which || r.handle == which)) Kill(r);
        }
        internal static void StopByName(MonoBehaviour o, string m)
        {
            foreach (var r in routines.ToArray()) if (r.owner == (object)o && r.method == m) Kill(r);
        }
        internal static void StopAll(MonoBehaviour o)
        {
            foreach (var r in routines.ToArray()) if (r.owner == (object)o) Kill(r);
        }

        internal static void Invoke(MonoBehaviour o, string m, float time, float rate)
        {
            if (rate == 0f) { Debug.LogError("InvokeRepeating: repeatRate must be greater than zero"); return; }
            timers.Add(new Timer { owner = o, method = m, due = Time.t + time, rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour o, string m)
        {
            foreach (var t in timers.ToArray()) if (t.owner == (object)o && (m == null || t.method == m)) { t.done = true; timers.Remove(t); }
        }
        internal static bool IsInvoking(MonoBehaviour o, string m)
        {
            foreach (var t in timers) if (t.owner == (object)o && (m == null || t.method == m)) return true;
            return false;
        }
        internal static void TickInvokes()
        {
            foreach (var t in timers.ToArray())
            {
                if (t.done || t.due > Time.t) continue;
                if (t.owner.destroyed) { timers.Remove(t); continue; }
                if (t.rate < 0f) timers.Remove(t); else t.due += t.rate;
                var mi = ObjectOps.FindMethod(t.owner.GetType(), t.method, 0);
                if (mi == null) { Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called."); continue; }
                try { mi.Invoke(t.owner, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }

        // Drops the coroutines and timers of a destroyed behaviour.
        internal static void Forget(MonoBehaviour o) { StopAll(o); CancelInvoke(o, null); }
        internal static void Reset() { routines.Clear(); timers.Clear(); seq = 0; }
    }
}
