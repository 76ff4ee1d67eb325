// Stand-in for UnityEngine.Object (Unity engine): identity, name, Instantiate/Destroy/Find, the "destroyed == null" rule.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int next_id;
        int id = ++next_id;
        internal bool destroyed, dying;
        string _name;
        public virtual string name { get => _name ?? ""; set => _name = value; }
        public int GetInstanceID() => id;
        internal Object CloneShallow() { var o = (Object)MemberwiseClone(); o.id = ++next_id; o.destroyed = o.dying = false; return o; }
        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && destroyed);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static implicit operator bool(Object exists) => Alive(exists);
        public static bool operator ==(Object x, Object y)
        {
            bool ax = Alive(x), ay = Alive(y);
            if (!ax || !ay) return ax == ay;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static T Instantiate<T>(T original) where T : Object => (T)ObjectOps.Instantiate(original, null, null, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)ObjectOps.Instantiate(original, parent, null, null, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)ObjectOps.Instantiate(original, parent, null, null, worldPositionStays);

        public static void Destroy(Object obj) => ObjectOps.Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => ObjectOps.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => ObjectOps.DestroyImmediate(obj);
        public static void DontDestroyOnLoad(Object target) => ObjectOps.DontDestroyOnLoad(target);

        public static T FindObjectOfType<T>() where T : Object => (T)ObjectOps.FindObjectOfType(typeof(T), false);
        public static T[] FindObjectsOfType<T>() where T : Object => ObjectOps.FindObjectsOfType<T>(false);
        public static Object[] FindObjectsOfType(Type type) => ObjectOps.FindObjectsOfType(type, false);
    }
}
