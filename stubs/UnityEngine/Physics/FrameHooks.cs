// Stand-in internals (no Unity counterpart): runs the per-frame work of engine components the loop does not call (agents, animators, 2D contact messages) from Engine.FrameUpdate.
using System.Collections.Generic;

namespace UnityEngine
{
    internal interface IFrameTick { void FrameTick(); }

    internal static class FrameHooks
    {
        static bool hooked;
        static readonly List<Behaviour> tickers = new List<Behaviour>();

        internal static void Ensure()
        {
            if (hooked) return;
            hooked = true;
            Engine.FrameUpdate += Run;
        }
        internal static void Add(Behaviour b) { Ensure(); tickers.Add(b); }

        static void Run()
        {
            tickers.RemoveAll(b => !b);
            foreach (var b in tickers.ToArray())
            {
                if (!b || !b.isActiveAndEnabled) continue;
                try { ((IFrameTick)b).FrameTick(); }
                catch (System.Exception e) { Debug.LogException(e); }
            }
            if (Collider2D.all.Count > 0)
            {
                try { Physics2D.Simulate(); }
                catch (System.Exception e) { Debug.LogException(e); }
            }
        }
    }
}
