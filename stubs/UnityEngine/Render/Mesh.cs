// Stand-in for UnityEngine.Mesh (Unity engine): holds vertex data; bounds and normals are computed.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector4[] tangs = new Vector4[0];
        Color[] cols = new Color[0];
        readonly Vector2[][] uvs = { new Vector2[0], new Vector2[0], new Vector2[0], new Vector2[0] };
        List<int[]> subs = new List<int[]> { new int[0] };

        public Mesh() { }
        public IndexFormat indexFormat { get; set; }
        public Bounds bounds { get; set; }

        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])(value ?? new Vector3[0]).Clone(); }
        public Vector3[] normals { get => (Vector3[])norms.Clone(); set => norms = (Vector3[])(value ?? new Vector3[0]).Clone(); }
        public Color[] colors { get => (Color[])cols.Clone(); set => cols = (Color[])(value ?? new Color[0]).Clone(); }
        public Vector2[] uv { get => (Vector2[])uvs[0].Clone(); set => uvs[0] = (Vector2[])(value ?? new Vector2[0]).Clone(); }
        public int[] triangles
        {
            get { var all = new List<int>(); foreach (var s in subs) all.AddRange(s); return all.ToArray(); }
            // Setting triangles leaves bounds unchanged here; Unity recalculates the bounds
            // whenever triangles are assigned.
            set { subs = new List<int[]> { (int[])(value ?? new int[0]).Clone() }; }
        }

        public void Clear() => Clear(true);
        public void Clear(bool keepVertexLayout)
        {
            verts = new Vector3[0]; norms = new Vector3[0]; tangs = new Vector4[0]; cols = new Color[0];
            for (int i = 0; i < uvs.Length; i++) uvs[i] = new Vector2[0];
            subs = new List<int[]> { new int[0] };
            bounds = new Bounds();
        }
        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (var v in verts) b.Encapsulate(v);
            bounds = b;
        }
    }
}
