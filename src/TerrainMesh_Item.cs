/*
 * Bakes a list of sprite placements into one pooled mesh. SetData stores the owning SpriteMerge
 * and copies the placements, and Build sorts them by layer and height, adds one quad per placement
 * with the sprite's UVs, tint and a forward normal, then uses the SpriteMerge's material and
 * sorting settings. GetTemplate makes one shared template object carrying a renderer, a filter and
 * this component, and ReInit and Release show and hide the object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class TerrainMesh_Item : PoolItem
{
    public MeshRenderer mr;
    public MeshFilter mf;
    public SpriteMerge spm;

    private static GameObject template;

    public static GameObject GetTemplate()
    {
        if (template == null)
        {
            template = new GameObject("Sprite_Template");
            var renderer = template.AddComponent<MeshRenderer>();
            var filter = template.AddComponent<MeshFilter>();
            var item = template.AddComponent<TerrainMesh_Item>();
            item.mr = renderer;
            item.mf = filter;
        }
        return template;
    }

    public void SetData(SpriteMerge spm, List<SpriteMerge.SPMSP> sps)
    {
        this.spm = spm;
        this.sps.Clear();
        this.sps.AddRange(sps);
    }

    public void Clear(params Bounds[] bounds)
    {
    }

    public void Build()
    {
        // Destroys the mesh from the previous Build so rebuilds do not pile up meshes.
        if (mf.sharedMesh != null) Destroy(mf.sharedMesh);
        var mesh = new Mesh();
        // 32-bit indices allow more than 65535 vertices, that is more than 16383 quads.
        mesh.indexFormat = IndexFormat.UInt32;
        var verts = new List<Vector3>(4 * sps.Count);
        var cols = new List<Color>(4 * sps.Count);
        var uvs = new List<Vector2>(4 * sps.Count);
        var tris = new List<int>(6 * sps.Count);
        var normals = new List<Vector3>(4 * sps.Count);

        // 按层级升序，同层按y降序
        sps.Sort((a, b) =>
        {
            if (a.layer > b.layer) return 1;
            if (a.layer < b.layer) return -1;
            if (a.pos.y < b.pos.y) return 1;
            if (a.pos.y > b.pos.y) return -1;
            return 0;
        });

        foreach (var item in sps)
        {
            Vector2 half_size = item.sp.bounds.extents;
            half_size.x *= item.scale.x;
            half_size.y *= item.scale.y;
            // Pivot in units minus half the size, scaled: a 100-pixel square at 100 pixels per
            // unit with a bottom-centre pivot gives offset (0, -0.5), so the quad centre is pos +
            // (0, 0.5) and its bottom edge sits on pos.
            Vector2 offset = item.sp.pivot / item.sp.pixelsPerUnit - (Vector2)item.sp.bounds.extents;
            offset.x *= item.scale.x;
            offset.y *= item.scale.y;
            CreateQuad(verts, cols, uvs, tris, normals, item.pos - (Vector3)offset, half_size, item.sp, item.color);
        }

        mesh.vertices = verts.ToArray();
        mesh.uv = uvs.ToArray();
        mesh.triangles = tris.ToArray();
        mesh.normals = normals.ToArray();
        mesh.colors = cols.ToArray();
        mesh.RecalculateBounds();
        mf.mesh = mesh;
        mr.material = spm.main_mat;
        mr.sortingLayerName = spm.SortingLayerName;
        mr.sortingOrder = spm.SortingOrder;
    }

    private void CreateQuad(List<Vector3> list_vert, List<Color> list_col, List<Vector2> list_uv, List<int> list_tri,
        List<Vector3> list_normal, Vector3 pos, Vector2 half_size, Sprite sp, Color col)
    {
        temp_verts[0] = new Vector3(-half_size.x + pos.x, -half_size.y + pos.y, pos.z);
        temp_verts[1] = new Vector3(-half_size.x + pos.x, half_size.y + pos.y, pos.z);
        temp_verts[2] = new Vector3(half_size.x + pos.x, -half_size.y + pos.y, pos.z);
        temp_verts[3] = new Vector3(half_size.x + pos.x, half_size.y + pos.y, pos.z);

        temp_col[0] = col;
        temp_col[1] = col;
        temp_col[2] = col;
        temp_col[3] = col;

        var sp_uv = sp.uv;
        temp_uvs[0] = sp_uv[2];
        temp_uvs[1] = sp_uv[0];
        temp_uvs[2] = sp_uv[3];
        temp_uvs[3] = sp_uv[1];

        for (int i = 0; i < temp_tris.Length; i++)
        {
            // Indices are offset by the vertices already added, so after one quad the next gets 4,
            // 5, 6, 7, 6, 5.
            temp_tris[i] = list_vert.Count + tri_base[i];
        }

        for (int i = 0; i < temp_norms.Length; i++)
        {
            temp_norms[i] = Vector3.forward;
        }

        list_vert.AddRange(temp_verts);
        list_uv.AddRange(temp_uvs);
        list_tri.AddRange(temp_tris);
        list_normal.AddRange(temp_norms);
        list_col.AddRange(temp_col);
    }

    public override void ReInit()
    {
        base.ReInit();
        gameObject.SetActive(true);
    }

    public override void Release()
    {
        base.Release();
        gameObject.SetActive(false);
    }

    public List<SpriteMerge.SPMSP> sps = new List<SpriteMerge.SPMSP>();

    /// <summary>
    /// Scratch arrays reused for every quad; AddRange copies their values into the lists.
    /// </summary>
    private Vector3[] temp_verts = new Vector3[4];
    private Vector2[] temp_uvs = new Vector2[4];
    private Color[] temp_col = new Color[4];
    private int[] temp_tris = new int[6];
    private int[] tri_base = new int[] { 0, 1, 2, 3, 2, 1 };
    private Vector3[] temp_norms = new Vector3[4];
}
