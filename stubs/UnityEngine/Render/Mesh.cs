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
        public int vertexCount => verts.Length;
        public bool isReadable => true;
        public int subMeshCount { get => subs.Count; set { while (subs.Count < value) subs.Add(new int[0]); if (subs.Count > value) subs.RemoveRange(value, subs.Count - value); } }

        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])(value ?? new Vector3[0]).Clone(); }
        public Vector3[] normals { get => (Vector3[])norms.Clone(); set => norms = (Vector3[])(value ?? new Vector3[0]).Clone(); }
        public Vector4[] tangents { get => (Vector4[])tangs.Clone(); set => tangs = (Vector4[])(value ?? new Vector4[0]).Clone(); }
        public Color[] colors { get => (Color[])cols.Clone(); set => cols = (Color[])(value ?? new Color[0]).Clone(); }
        public Color32[] colors32
        {
            get { var r = new Color32[cols.Length]; for (int i = 0; i < r.Length; i++) r[i] = cols[i]; return r; }
            set { cols = new Color[value?.Length ?? 0]; for (int i = 0; i < cols.Length; i++) cols[i] = value[i]; }
        }
        public Vector2[] uv { get => (Vector2[])uvs[0].Clone(); set => uvs[0] = (Vector2[])(value ?? new Vector2[0]).Clone(); }
        public Vector2[] uv2 { get => (Vector2[])uvs[1].Clone(); set => uvs[1] = (Vector2[])(value ?? new Vector2[0]).Clone(); }
        public Vector2[] uv3 { get => (Vector2[])uvs[2].Clone(); set => uvs[2] = (Vector2[])(value ?? new Vector2[0]).Clone(); }
        public Vector2[] uv4 { get => (Vector2[])uvs[3].Clone(); set => uvs[3] = (Vector2[])(value ?? new Vector2[0]).Clone(); }
        public int[] triangles
        {
            get { var all = new List<int>(); foreach (var s in subs) all.AddRange(s); return all.ToArray(); }
            set { subs = new List<int[]> { (int[])(value ?? new int[0]).Clone() }; }
        }

        public void SetVertices(List<Vector3> v) => verts = v.ToArray();
        public void SetVertices(Vector3[] v) => vertices = v;
        public void GetVertices(List<Vector3> v) { v.Clear(); v.AddRange(verts); }
        public void SetNormals(List<Vector3> v) => norms = v.ToArray();
        public void SetNormals(Vector3[] v) => normals = v;
        public void SetColors(List<Color> c) => cols = c.ToArray();
        public void SetColors(Color[] c) => colors = c;
        public void SetColors(List<Color32> c) => colors32 = c.ToArray();
        public void SetColors(Color32[] c) => colors32 = c;
        public void SetUVs(int channel, List<Vector2> u) => uvs[channel] = u.ToArray();
        public void SetUVs(int channel, Vector2[] u) => uvs[channel] = (Vector2[])u.Clone();
        public void GetUVs(int channel, List<Vector2> u) { u.Clear(); u.AddRange(uvs[channel]); }
        public void SetTriangles(int[] t, int submesh) => SetTriangles(t, submesh, true);
        public void SetTriangles(int[] t, int submesh, bool calculateBounds)
        {
            if (submesh >= subs.Count) subMeshCount = submesh + 1;
            subs[submesh] = (int[])t.Clone();
            if (calculateBounds) RecalculateBounds();
        }
        public void SetTriangles(List<int> t, int submesh) => SetTriangles(t.ToArray(), submesh, true);
        public void SetTriangles(List<int> t, int submesh, bool calculateBounds) => SetTriangles(t.ToArray(), submesh, calculateBounds);
        public int[] GetTriangles(int submesh) => (int[])subs[submesh].Clone();
        public void GetTriangles(List<int> t, int submesh) { t.Clear(); t.AddRange(subs[submesh]); }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) => SetTriangles(indices, submesh, true);
        public int[] GetIndices(int submesh) => GetTriangles(submesh);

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
        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            foreach (var s in subs)
                for (int i = 0; i + 2 < s.Length; i += 3)
                {
                    Vector3 f = Vector3.Cross(verts[s[i + 1]] - verts[s[i]], verts[s[i + 2]] - verts[s[i]]);
                    n[s[i]] += f; n[s[i + 1]] += f; n[s[i + 2]] += f;
                }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            norms = n;
        }
        public void RecalculateTangents() { tangs = new Vector4[verts.Length]; }
        public void MarkDynamic() { }
        public void UploadMeshData(bool markNoLongerReadable) { }
        public void Optimize() { }
    }
}
