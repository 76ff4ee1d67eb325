/*
 * Collects sprite placements registered by terrain options and turns them into pooled
 * TerrainMesh_Item renderers. RegSprite adds each placement to the flat list sps and, when a tile
 * is given, to dic_sps under that tile. Clear empties everything, or only the tiles inside the
 * given bounds, and rebuilds sps from dic_sps. Both set dirty, and Build does nothing until dirty
 * is set; it then releases the earlier renderers and builds new ones, either one for all of sps or
 * one per tile row. Awake prepares the pool that Build draws from, so it must run before Build.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 动态Sprite 批量渲染
/// </summary>
public class SpriteMerge : MonoBehaviour
{
    /// <summary>
    /// Build overwrites this with "GROUND" or "Default" depending on split_y, so a value set here
    /// does not survive a rebuild.
    /// </summary>
    [HideInInspector]
    public string SortingLayerName = "Default";
    public int SortingOrder = 0;
    /// <summary>
    /// One registered placement: sprite, position, scale, tint, layer value and the tile it belongs
    /// to.
    /// </summary>
    public class SPMSP
    {
        public Sprite sp;
        public Vector3 pos;
        public Vector3 scale;
        /// <summary>
        /// Stays Inctor2.MinValue when RegSprite gets no tile, and such placements never enter
        /// dic_sps.
        /// </summary>
        public Inctor2 tile = Inctor2.MinValue;

        public Color color;
        public float layer = 0;

    }
    public Material main_mat;
    public Material replace_mat;

    /// <summary>
    /// Texture of the most recently registered sprite; it is bound only when Build first creates
    /// main_mat, and later textures are not rebound.
    /// </summary>
    Texture2D tex;

    /// <summary>
    /// Set by RegSprite and Clear; Build returns at once while it is false and resets it before
    /// rebuilding.
    /// </summary>
    public bool dirty;

    /// <summary>
    /// Placements grouped by the tile passed to RegSprite; a bounded Clear and a split_y Build read
    /// only this map.
    /// </summary>
    public Dictionary<Inctor2, List<SPMSP>> dic_sps = new Dictionary<Inctor2, List<SPMSP>>();
    List<SPMSP> sps = new List<SPMSP>();

    /// <summary>
    /// A null sprite returns null and records nothing, and col defaults to white. Example: a tile
    /// of (3,5) puts the placement in sps and in dic_sps[(3,5)], creating that list on first use.
    /// </summary>
    public SPMSP RegSprite(Sprite _sp, Vector3 _pos, Vector3 _scale, float _layer = 0, Inctor2? _tile = null,
        Color? col = null)
    {
        if (_sp == null)
        {
            return null;
        }
        if (col == null)
        {
            col = Color.white;
        }
        var spmsp = new SPMSP() { sp = _sp, pos = _pos, scale = _scale, layer = _layer, color = col.Value };
        if (_tile != null)
        {
            spmsp.tile = _tile.Value;

        }
        sps.Add(spmsp);
        if (_tile != null)
        {
            if (!this.dic_sps.ContainsKey(spmsp.tile))
            {
                this.dic_sps.Add(spmsp.tile, new List<SPMSP>());
            }
            this.dic_sps[spmsp.tile].Add(spmsp);
        }
        tex = _sp.texture;
        dirty = true;
        return spmsp;
    }

    /// <summary>
    /// A null or empty bounds array drops everything. Otherwise each tile whose point lies inside
    /// any bound has its list emptied, while the key itself stays in dic_sps.
    /// </summary>
    public void Clear(params Bounds[] bounds)
    {
        if (bounds == null||bounds.Length==0)
        {
            this.dic_sps.Clear();
            this.sps.Clear();
            this.dirty = true;
        }
        else
        {
            {
                foreach(var tar_bound in bounds)
                {
                    foreach (var t in dic_sps.Keys)
                    {
                        if (tar_bound.Contains(t.toVector()))
                        {
                            dic_sps[t].Clear();
                        }
                    }
                }
                 
                // The flat list is rebuilt from dic_sps; it is marked dirty whenever its size
                // changes.
                var old_count = this.sps.Count;
                // Placements registered without a tile exist only in sps, so this rebuild drops
                // them as well.
                this.sps.Clear();
                foreach (var t in dic_sps.Keys)
                {
                    this.sps.AddRange(dic_sps[t]);
                }
                if (old_count != this.sps.Count)
                {
                    dirty = true;
                }
            }
        }
    }

    Pool pool = new Pool();
    private void Awake()
    {
        pool.Init(TerrainMesh_Item.GetTemplate(), this.transform);
    }
    /// <summary>
    /// Active renderers, keyed by 0 for the single merged mesh or by tile row y in split mode.
    /// </summary>
    Dictionary<int, TerrainMesh_Item> dic_render = new Dictionary<int, TerrainMesh_Item>();
    /// <summary>
    /// On the first run it creates main_mat from the "Sprites/DefaultSPM" shader, or as a copy of
    /// replace_mat when that is set.
    /// </summary>
    public void Build(bool split_y = false)
    {
        if (!dirty)
        {
            return;
        }
   
        dirty = false;
        if (main_mat == null)
        {
            if (replace_mat == null)
            {
                main_mat = new Material(Shader.Find("Sprites/DefaultSPM"));

            }
            else
            {
                main_mat = Object.Instantiate(replace_mat);
            }
            main_mat.SetTexture("_MainTex", tex);
        }
        /// 先删除旧的
        foreach (var ren in dic_render.Values)
        {
            // Every earlier renderer is cleared and released before the map is emptied and
            // refilled.
            ren.Clear();
            ren.Release();
        }
        dic_render.Clear();
        if (!split_y)
        {
            this.SortingLayerName = "GROUND";
            var render = pool.GetItem() as TerrainMesh_Item;
            render.SetData(this, sps);
            render.Build();
            dic_render.Add(0, render);
        }
        else
        {

            this.SortingLayerName = "Default";
            // Merges the lists of all tiles that share a y value; for example, tiles (0,2) and
            // (7,2) go into one renderer keyed 2.
            Dictionary<int, List<SPMSP>> dic_spss = new Dictionary<int, List<SPMSP>>();
            foreach (var ddd in dic_sps)
            {
                if (!dic_spss.ContainsKey(ddd.Key.y))
                {
                    dic_spss.Add(ddd.Key.y, new List<SPMSP>());
                }
                dic_spss[ddd.Key.y].AddRange(ddd.Value);
            }

            foreach (var ddd in dic_spss)
            {
                var render = pool.GetItem() as TerrainMesh_Item;
                render.SetData(this, ddd.Value);
                render.Build();
                dic_render.Add(ddd.Key, render);
            }

        }

    }
}
