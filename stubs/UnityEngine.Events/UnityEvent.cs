// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> calls = new List<Delegate>();
        protected void Add(Delegate d) { if (d != null) calls.Add(d); }
        protected void Remove(Delegate d) { calls.RemoveAll(c => c.Equals(d)); }
        public void RemoveAllListeners() { calls.Clear(); }
        // Listeners added or removed during Invoke do not change the current call.
        protected Delegate[] Snapshot() { return calls.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { foreach (UnityAction a in Snapshot()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>
        /// Unlike Unity's UnityEvent&lt;T0&gt;, this stub has no RemoveListener, so only
        /// RemoveAllListeners takes listeners off.
        /// </summary>
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        /// <summary>
        /// Unlike Unity's, the two- and three-argument events here have no AddListener, so Invoke
        /// only calls what a subclass adds through Add.
        /// </summary>
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in Snapshot()) a(arg0, arg1); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (UnityAction<T0, T1, T2> a in Snapshot()) a(arg0, arg1, arg2); }
    }
}
