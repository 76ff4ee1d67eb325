// Stand-in for UnityEngine.Transform (Unity engine): a real hierarchy with local/world position, rotation, scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform parent_tr;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lpos;
        Quaternion lrot = Quaternion.identity;
        Vector3 lscale = Vector3.one;

        public Vector3 localPosition { get => lpos; set => lpos = value; }
        public Quaternion localRotation { get => lrot; set => lrot = value; }
        public Vector3 localScale { get => lscale; set => lscale = value; }
        public Vector3 localEulerAngles { get => lrot.eulerAngles; set => lrot = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parent_tr == null ? lpos : parent_tr.TransformPoint(lpos);
            set => lpos = parent_tr == null ? value : parent_tr.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parent_tr == null ? lrot : parent_tr.rotation * lrot;
            set => lrot = parent_tr == null ? value : Quaternion.Inverse(parent_tr.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// Multiplies the parents' local scales component by component and ignores rotation in this
        /// stub; Unity derives lossyScale from the full world matrix, so the two differ under a
        /// rotated parent with non-uniform scale.
        /// </summary>
        public Vector3 lossyScale => parent_tr == null ? lscale : Vector3.Scale(parent_tr.lossyScale, lscale);
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Matrix4x4 localToWorldMatrix => parent_tr == null ? Matrix4x4.TRS(lpos, lrot, lscale) : parent_tr.localToWorldMatrix * Matrix4x4.TRS(lpos, lrot, lscale);

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = lpos + lrot * Vector3.Scale(lscale, p);
            return parent_tr == null ? v : parent_tr.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var q = parent_tr == null ? p : parent_tr.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(lrot) * (q - lpos), lscale);
        }
        static Vector3 Div(Vector3 a, Vector3 s) => new Vector3(s.x == 0f ? 0f : a.x / s.x, s.y == 0f ? 0f : a.y / s.y, s.z == 0f ? 0f : a.z / s.z);
        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) lrot = lrot * q;
            else rotation = q * rotation;
        }

        public Transform parent { get => parent_tr; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == parent_tr) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("SetParent: '" + name + "' can't be a child of its own child."); return; }
            bool was = go != null && go.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            parent_tr?.children.Remove(this);
            parent_tr = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                lscale = p == null ? ws : Div(ws, p.lossyScale);
            }
            ObjectOps.OnParentChanged(this, was);
        }
        public Transform root { get { var t = this; while (t.parent_tr != null) t = t.parent_tr; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// A transform with no parent is left where it is in this stub, whereas Unity reorders it
        /// among the scene's root objects.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (parent_tr == null) return;
            var l = parent_tr.children;
            l.Remove(this);
            l.Insert(Math.Clamp(index, 0, l.Count), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.parent_tr) if (t == p) return true;
            return false;
        }
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform hit = null;
                foreach (var c in t.children) if (c.name == part && !c.destroyed) { hit = c; break; }
                if (hit == null) return null;
                t = hit;
            }
            return t;
        }
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }
}
