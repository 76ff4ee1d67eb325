/*
 * Terrain option that places autotiled ground sprites for a grid cell and, optionally, cliff
 * edges. ClearSpriteSettings makes the containers, and RegSpriteSetting then sorts sprites into
 * small and big sets; InitRetarget can instead borrow those sets from another option. RenderAtPos
 * draws cliffs and then the tile. A neighbour predicate yields an 8-bit pattern, and GetResTile
 * looks it up in the table chosen by a FlipStrategy and unpacks a tile cell with flip flags. That
 * cell picks a big sprite or, failing that or by chance, four quarter-size small sprites, each
 * registered with the SpriteMerge that terran.GetSPM returns.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class TileOption:TerrainOptionBase
{
    /// <summary>
    /// Added to the y of every tile sprite, big or quarter-size, before z is derived from y.
    /// </summary>
    public float tile_offset_v = 0;
    /// <summary>
    /// 小型瓦片概率
    /// </summary>
    [Range(0,1)]
    public float small_tile_weight = 0f;


    [Header("小型TILE")]
    public FlipStrategy flip_small;

    /// <summary>
    /// Counts the sprites that RegSpriteSetting accepts into small_tiles; ClearSpriteSettings
    /// resets it.
    /// </summary>
    public int small_total=0;

    [HideInInspector]
    public SpriteSet[] small_tiles;

    [Header("大型TILE")]
    public FlipStrategy flip_big;

    /// <summary>
    /// Counts distinct big indices, not sprites: it grows only when RegSpriteSetting creates a new
    /// SpriteSet.
    /// </summary>
    public int big_total=0;

    [HideInInspector]
    public List<SpriteSet> big_tiles;

    [Space(10)]
    [Header("自动填充")]
    public bool use_auto_fill=false;

    public List<Sprite> auto_fill_small_sp;
    public List<string> auto_fill_small;
    public float auto_fill_scale = 1;
    public float auto_fill_pos_random = 0.2f;

    [Space(10)]
    [Header("Cliff")]
    public bool use_cliff = false;
    public List<CliffSetting> cliff_settings;

    /// <summary>
    /// Only the sprite sets, their totals and the auto-fill lists come from the option named by
    /// source_replace. They are assigned by reference, so both options share the same array and
    /// lists. Flip strategies, weights and cliff settings stay this asset's own.
    /// </summary>
    public override void InitRetarget()
    {
        if (string.IsNullOrEmpty(source_replace))
        {
            return;
        }
        if (!GlobalTerrain.dic_tex.ContainsKey(source_replace))
        {
            Debug.LogError("Cannot find retarget:" + source_replace);
        }
        var opt = GlobalTerrain.dic_tex[source_replace] as TileOption;
        this.small_total = opt.small_total;
        this.small_tiles = opt.small_tiles;
        this.big_total = opt.big_total;
        this.big_tiles = opt.big_tiles;
        this.auto_fill_small_sp = opt.auto_fill_small_sp;
        this.auto_fill_small = opt.auto_fill_small;
    }

    string pfix_small = "s_";

    /// <summary>
    /// Makes 13 empty small sets, matching the 13 slots that GetSmallSp can return, plus an empty
    /// big list; RegSpriteSetting needs these containers to exist.
    /// </summary>
    public void ClearSpriteSettings()
    {
        this.small_tiles = new SpriteSet[13];
        for (var ind = 0; ind < 13; ind++)
        {
            this.small_tiles[ind] = new SpriteSet();
        }
        this.big_tiles = new List<SpriteSet>();
        this.small_total = 0;
        this.big_total = 0;
    }
    string pfix_big = "b_";
    /// <summary>
    /// Sorts a sprite by its lowercased name. Example: "S_3_a" becomes "s_3_a", the part after "s_"
    /// splits into ["3","a"], and small_tiles[3].RegSprite(sp, "a") is called; "b_12" creates or
    /// extends the big set with ind 12. A name whose number does not parse is logged and dropped.
    /// </summary>
    public void RegSpriteSetting(Sprite sp)
    {
        string name = sp.name.ToLower();
        if (name.Substring(0, pfix_small.Length) == pfix_small)
        {
            var pp2 = name.Substring(pfix_small.Length).Split('_');
            int _ind = -1;
            if (int.TryParse(pp2[0], out _ind))
            {
                // Negative small indices are logged and dropped.
                if (_ind < 0)
                {
                    Debug.Log("drop: " + name);
                    return;
                }
                small_total++;
                if (pp2.Length > 1)
                {
                    this.small_tiles[_ind].RegSprite(sp, pp2[1]);
                }
                else
                {
                    this.small_tiles[_ind].RegSprite(sp);
                }
            }
            else
            {
                Debug.Log("drop: " + name);
                return;
            }
        }

        if (name.Substring(0, pfix_big.Length) == pfix_big)
        {
            var pp2 = name.Substring(pfix_big.Length).Split('_');
            int _ind = -1;
            if (int.TryParse(pp2[0], out _ind))
            {


                // Big sets are matched by ind, so sprites that share a number collect in one
                // SpriteSet.
                bool has = false;
                foreach (var bt in this.big_tiles)
                {
                    if (bt.ind == _ind)
                    {
                        has = true;
                        if (pp2.Length > 1)
                        {
                            bt.RegSprite(sp, pp2[1]);
                        }
                        else
                        {
                            bt.RegSprite(sp);
                        }
                    }
                }
                if (!has)
                {
                    var set = new SpriteSet();
                    set.ind = _ind;
                    this.big_tiles.Add(set);
                    if (pp2.Length > 1)
                    {
                        set.RegSprite(sp, pp2[1]);
                    }
                    else
                    {
                        set.RegSprite(sp);
                    }
                    big_total++;
                }
            }
            else
            {
                Debug.Log("drop: " + name);
                return;
            }
        }
    }
    /// <summary>
    /// With use_cliff set, cliff pieces for the cell's edges are registered before the tile itself.
    /// </summary>
    public override void RenderAtPos(TerrainRender_NEW terran, Inctor2 pos)
    {
        if (use_cliff)
        {
            RenderCliff(terran, pos);
        }

        RenderTile(terran, pos);
    }

    /// <summary>
    /// For each direction in Inctor2.DIRS, finds what lies past that edge: the name of the first
    /// HOLLOW terrain on the neighbour, or terran.empty_tile_name when no tile exists there. A
    /// neighbour that exists but has no HOLLOW terrain gives an empty name and no cliff.
    /// </summary>
    public void RenderCliff(TerrainRender_NEW terran, Inctor2 pos)
    {
        foreach (var dir in Inctor2.DIRS)
        {
            var tar_pos = pos + dir;
            string found_terrain_name = "";
            if (terran.dic_tiles.ContainsKey(tar_pos))
            {
                foreach (var k in terran.dic_tiles[tar_pos].data.Keys)
                {
                    if (GlobalTerrain.dic_tex.ContainsKey(k))
                    {
                        var tr = GlobalTerrain.dic_tex[k];
                        if (tr.tex_type == TexType.HOLLOW)
                        {
                            found_terrain_name = tr.name;
                            break;

                        }
                    }

                }
            }
            else
            {
                found_terrain_name = terran.empty_tile_name;
            }
            CliffSetting cliffOption = null;
            if (found_terrain_name != "")
            {
                // The first cliff setting whose BottomTerrain matches is used, and later matches
                // are ignored.
                foreach (var co in this.cliff_settings)
                {
                    if (co.BottomTerrain == found_terrain_name)
                    {
                        cliffOption = co;
                        break;
                    }
                }
            }
            if (cliffOption != null)
            {
                // The CliffOption is loaded from Resources by the setting's Cliff path on every
                // call.
                var co = Resources.Load<CliffOption>(cliffOption.Cliff);
                Vector3 posi_offset = Vector3.one;
                // posi_offset is passed as the scale, so this mirrors the cliff sprite
                // horizontally with even odds.
                posi_offset.x = UnityEngine.Random.Range(0f, 1f) > 0.5f ? -1 : 1;
                // The cliff sits half a cell toward the neighbour; for example, pos (4,2) with dir
                // (0,1) gives (4, 2.5), and then z = -0.25 + 1 = 0.75.
                var pos_base = new Vector3(dir.x*0.5f, dir.y * 0.5f, 0);
                pos_base += (Vector3)pos.toVector();
                pos_base.z = -pos_base.y * 0.1f;
                pos_base.z += 1;
                /// gen Random Sp

                var sp = dir == Inctor2.UP || dir == Inctor2.DOWN ? co.cliff_sp_v.GenRandom() : co.cliff_sp_h.GenRandom();
                // UP and DOWN edges draw from cliff_sp_v and all other directions from cliff_sp_h;
                // the layer is 100 below render_layer, and the tint is color times a random point
                // on grandient.
                terran.GetSPM(STG.toWP(pos), co).RegSprite(sp, pos_base, posi_offset, render_layer-100, pos,
                     color * grandient.Evaluate(UnityEngine.Random.value));
            }
        }
    }

    /// <summary>
    /// Chooses between one big sprite and four quarter-cell small sprites. The big route is skipped
    /// when the looked-up big set has no sprite, or at random with probability small_tile_weight; a
    /// weight of 0.3 sends about three in ten eligible cells to the small route.
    /// </summary>
    public void RenderTile(TerrainRender_NEW terran, Inctor2 pos)
    {
        /// render TILE
        System.Func<Inctor2, bool> func = pp =>
                {
                    // Neighbour test: true when the cell carries this option's logic layer or,
                    // with use_cliff, holds any cliff BottomTerrain. A missing cell counts as true
                    // only if some BottomTerrain equals terran.empty_tile_name.
                    if (terran.dic_tiles.ContainsKey(pp))
                    {
                        if (terran.dic_tiles[pp].HasLogic(GetLogicLayerName()))
                        {
                            return true;
                        }
                        if (use_cliff)
                        {
                            foreach (var co in this.cliff_settings)
                            {
                                if (terran.dic_tiles[pp].Has(co.BottomTerrain))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (use_cliff)
                        {
                            foreach (var co in this.cliff_settings)
                            {
                                if (co.BottomTerrain == terran.empty_tile_name)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    return false;
                };
        int int256 = 0;
        float tile_offset = 0;

        {
            int256 = this.GetInt256(pos, func);
            var rt = GetResTile(int256, flip_big);
            if (GetBigSp(rt) == null || UnityEngine.Random.value < small_tile_weight)
            {
                foreach (var ttt in Inctor2.OFFSET22)
                {
                    // Each quarter gets its own pattern and its own lookup with flip_small, so the
                    // quarters of one cell can differ in sprite and flip.
                    int256 = this.GetInt256_Small(pos, ttt, func);
                    var rtt = GetResTile(int256, flip_small);

                    var scale = Vector3.one;
                    if (rtt.flip_x)
                    {
                        scale.x = -1;
                    }
                    if (rtt.flip_y)
                    {
                        scale.y = -1;
                    }
                    // Quarter sprites are scaled to 0.25, with a negative axis for each flip flag.
                    scale *= 0.25f;

                    // Quarter offset from the cell origin: for ttt (1,0), -(0.25,0.25) + (0.5,0) =
                    // (0.25,-0.25), and the next line lifts it to (0.25,0); a y flip moves it down
                    // a further 0.5.
                    Vector3 offset = -new Vector2(0.25f, 0.25f) + ttt * 0.5f;
                    offset += new Vector3(0, 0.25f);
                    if (rtt.flip_y)
                    {
                        offset.y -= 0.5f;
                    }
                    offset.y += tile_offset;
                    offset += (Vector3)pos.toVector();
                    offset.y += this.tile_offset_v;
                    // z is -0.1 times the final y, so y = 3.25 gives z = -0.325.
                    offset.z = -offset.y * 0.1f;
                    var sp = GetSmallSp(rtt);
                    if (sp != null)
                    {
                        terran.GetSPM(STG.toWP(pos), this).RegSprite(sp, offset, scale, this.render_layer, pos,
                         color * grandient.Evaluate(UnityEngine.Random.value));
                    }

                }

            }
            else
            {
                //big
                Vector3 scale = Vector3.one;
                if (rt.flip_x)
                {
                    scale.x = -1;
                }
                if (rt.flip_y)
                {
                    scale.y = -1;
                }
                scale *= 0.25f;

                // Big sprites sit half a cell above the cell origin, or half a cell below when
                // flipped vertically.
                Vector3 offset = rt.flip_y ? new Vector2(0, -0.5f) : new Vector2(0, 0.5f);
                if (rt.flip_y)
                {
                    offset.y -= 0f;
                }
                offset.y += tile_offset;
                offset += (Vector3)pos.toVector();
                offset.y += this.tile_offset_v;
                offset.z = -offset.y * 0.1f;
                var sp = GetBigSp(rt);
                if (sp)
                {
                    terran.GetSPM(STG.toWP(pos), this).RegSprite(sp, offset, scale, this.render_layer, pos,
                     color * grandient.Evaluate(UnityEngine.Random.value));
                }
            }
        }


    }
    /// <summary>
    /// Packs eight neighbour tests into 8 bits, with the first neighbour in the highest bit. The
    /// first four (orthogonal) neighbours set their bit when the test fails, and the diagonals set
    /// theirs when it passes. Example: all tests false gives 11110000 = 240; all true gives
    /// 00001111 = 15.
    /// </summary>
    public int GetInt256(Inctor2 pos, System.Func<Inctor2, bool> func)
    {
        Inctor2[] nbs = new Inctor2[]
{
            new Inctor2(1,0),//E
            new Inctor2(-1,0),//W
            new Inctor2(0,-1),//N
            new Inctor2(0,1),//S
            new Inctor2(1,-1),//EN
            new Inctor2(-1,-1),//WN
            new Inctor2(1,1),//ES
            new Inctor2(-1,1),//WS
};

        int int256 = 0;
        int index = -1;
        foreach (var dd in nbs)
        {
            index++;
            var nposi = pos + dd;
            var rt = func.Invoke(nposi);
            if (index < 4)
            {
                if (!rt)
                {
                    int256 += 1;
                }
            }
            else
            {
                if (rt)
                {
                    int256 += 1;
                }
            }

            // Shifting after every neighbour leaves one spare zero bit, which the final right
            // shift removes, keeping the result within 0–255.
            int256 = int256 << 1;
        }
        int256 = int256 >> 1;
        return int256;

    }
    /// <summary>
    /// offset selects the quarter being evaluated and must be (0,0), (1,0), (0,1) or (1,1). Each
    /// quarter has its own eight probes, some repeating the centre or a neighbour, so the bits they
    /// fill are tied together.
    /// </summary>
    public int GetInt256_Small(Inctor2 pos, Inctor2 offset, System.Func<Inctor2, bool> func)
    {
        Inctor2[] nbs_small_0_0 = new Inctor2[]
        {
        new Inctor2(0,0),//C
        new Inctor2(-1,0),//W
        new Inctor2(0,-1),//N

        new Inctor2(0,0),//C
        new Inctor2(0,-1),//N
        new Inctor2(-1,-1),//WN

        new Inctor2(0,0),//C
        new Inctor2(-1,0),//W
        };

        Inctor2[] nbs_small_1_0 = new Inctor2[]
        {
        new Inctor2(1,0),//E
        new Inctor2(0,0),//C
        new Inctor2(0,-1),//N

        new Inctor2(0,0),//C
        new Inctor2(1,-1),//EN
        new Inctor2(0,-1),//N

        new Inctor2(1,0),//E
        new Inctor2(0,0),//C
        };
        Inctor2[] nbs_small_0_1 = new Inctor2[]
        {
        new Inctor2(0,0),//C
        new Inctor2(-1,0),//W
        new Inctor2(0,0),//C

        new Inctor2(0,1),//S
        new Inctor2(0,0),//C
        new Inctor2(-1,0),//W

        new Inctor2(0,0),//C
        new Inctor2(-1,1),//WS
        };
        Inctor2[] nbs_small_1_1 = new Inctor2[]
        {
        new Inctor2(1,0),//E
        new Inctor2(0,0),//C
        new Inctor2(0,0),//C

        new Inctor2(0,1),//S
        new Inctor2(1,0),//E
        new Inctor2(0,0),//C

        new Inctor2(1,1),//ES
        new Inctor2(0,1),//S
        };

        Inctor2[] nbs = null;
        if (offset == new Inctor2(0, 0))
        {
            nbs = nbs_small_0_0;
        }
        else if (offset == new Inctor2(1, 0))
        {
            nbs = nbs_small_1_0;
        }
        else if (offset == new Inctor2(0, 1))
        {
            nbs = nbs_small_0_1;
        }
        else if (offset == new Inctor2(1, 1))
        {
            nbs = nbs_small_1_1;
        }
        return GenInt255(pos, func, nbs);
    }
    /// <summary>
    /// Uses the same packing as GetInt256 over the supplied probes, so eight probes again give a
    /// value from 0 to 255.
    /// </summary>
    private int GenInt255(Inctor2 pos, System.Func<Inctor2, bool> func, Inctor2[] nbs)
    {
        int int256 = 0;
        int index = -1;
        foreach (var dd in nbs)
        {
            index++;
            var nposi = pos + dd;
            var rt = func.Invoke(nposi);
            if (index < 4)
            {
                if (!rt)
                {
                    int256 += 1;
                }
            }
            else
            {
                if (rt)
                {
                    int256 += 1;
                }
            }

            int256 = int256 << 1;
        }
        int256 = int256 >> 1;
        return int256;
    }
    /// <summary>
    /// Lookup tables indexed by the 8-bit neighbour pattern, with one entry for each value from 0
    /// to 255; GetResTile unpacks each entry.
    /// </summary>
    int[] COMPLEX_TABLE_FULL = new int[]
{
    264, 48,112,88,304,32,176,24,368,240,160,152,104,40,168,72,
    256,256,256,256,352,352,352,352,416,416,416,416,64,64,64,64,
    272,360,424,80,272,360,424,80,272,360,424,80,272,360,424,80,
    280,280,280,280,280,280,280,280,280,280,280,280,280,280,280,280,

    200,200,224,224,200,200,224,224,232,232,8,8,232,232,8,8,
    192,192,192,192,192,192,192,192,0,0,0,0,0,0,0,0,
    208,208,16,16,208,208,16,16,208,208,16,16,208,208,16,16,
    216,216,216,216,216,216,216,216,216,216,216,216,216,216,216,216,

    //0
    328,288,328,288,
         296,136,296,136,
    328,288,328,288,
         296,136,296,136,
//4
320,320,320,320,
             128,128,128,128,
            320,320,320,320,
           128,128,128,128,
//8
336,144,336,144,
        336,144,336,144,
 336,144,336,144,
        336,144,336,144,
//12
           344,344,344,344,
           344,344,344,344,
            344,344,344,344,
            344,344,344,344,

//15
392,392,392,392,392,392,392,392,392,392,392,392,392,392,392,392,
384,384,384,384,384,384,384,384,384,384,384,384,384,384,384,384,
400,400,400,400,400,400,400,400,400,400,400,400,400,400,400,400,
408,408,408,408,408,408,408,408,408,408,408,408,408,408,408,408,

    };


    int[] COMPLEX_TABLE_H = new int[]
   {
    264, 48,52,88,304,32,176,24,308,180,36,28,104,40,44,72,
    256,256,256,256,352,352,352,352,356,356,356,356,64,64,64,64,
    272,360,364,80,272,360,364,80,272,360,364,80,272,360,364,80,
    280,280,280,280,280,280,280,280,280,280,280,280,280,280,280,280,

    200,200,224,224,200,200,224,224,232,232,8,8,232,232,8,8,
    192,192,192,192,192,192,192,192,0,0,0,0,0,0,0,0,
    208,208,16,16,208,208,16,16,208,208,16,16,208,208,16,16,
    216,216,216,216,216,216,216,216,216,216,216,216,216,216,216,216,

//0
204,228,204,228,
        236,12,236,12,
204,228,204,228,
        236,12,236,12,
//4
196,196,196,196,
             4,4,4,4,
196,196,196,196,
             4,4,4,4,
//8
212,20,212,20,
        212,20,212,20,
212,20,212,20,
        212,20,212,20,
//12
           220,220,220,220,
           220,220,220,220,
           220,220,220,220,
           220,220,220,220,
//15
392,392,392,392,392,392,392,392,392,392,392,392,392,392,392,392,
384,384,384,384,384,384,384,384,384,384,384,384,384,384,384,384,
400,400,400,400,400,400,400,400,400,400,400,400,400,400,400,400,
408,408,408,408,408,408,408,408,408,408,408,408,408,408,408,408,
    };


    int[] COMPLEX_TABLE_HV = new int[]
   {
    264, 48,52,88,178,32,176,24,182,180,36,28,90,26,30,72,
    256,256,256,256,362,362,362,362,366,366,366,366,64,64,64,64,
    258,360,364,66,258,360,364,66,258,360,364,66,258,360,364,66,
    280,280,280,280,280,280,280,280,280,280,280,280,280,280,280,280,

    200,200,224,224,200,200,224,224,226,226,8,8,226,226,8,8,
    192,192,192,192,192,192,192,192,0,0,0,0,0,0,0,0,
    194,194,2,2,194,194,2,2,194,194,2,2,194,194,2,2,
    216,216,216,216,216,216,216,216,216,216,216,216,216,216,216,216,

//0
204,228,204,228,
        230,12,230,12,
204,228,204,228,
        230,12,230,12,
//4
196,196,196,196,
             4,4,4,4,
196,196,196,196,
             4,4,4,4,
//8
198,6,198,6,
        198,6,198,6,
198,6,198,6,
        198,6,198,6,
//12
           220,220,220,220,
           220,220,220,220,
           220,220,220,220,
           220,220,220,220,
//13
           392,392,392,392,
           392,392,392,392,
           392,392,392,392,
            392,392,392,392,
//14
           402,402,402,402,
           402,402,402,402,
            402,402,402,402,
            402,402,402,402,
//15
400,400,400,400,400,400,400,400,400,400,400,400,400,400,400,400,
408,408,408,408,408,408,408,408,408,408,408,408,408,408,408,408,

    };

    /// <summary>
    /// Result of a table lookup: a cell in the tile grid plus whether to mirror the sprite on each
    /// axis.
    /// </summary>
    public struct ResTile
    {
        public Inctor2 tile_res;
        public bool flip_x;
        public bool flip_y;
    }
    /// <summary>
    /// Entry layout: bit 1 is flip_y, bit 2 is flip_x, bits 3–5 are the y cell and bits 6–8 the x
    /// cell. Example: a value of 76 gives flip_x true, flip_y false, y = 9 &amp; 7 = 1 and x = 1.
    /// SIMPLE skips the tables and yields cell (1,1) with no flip.
    /// </summary>
    public ResTile GetResTile(int int256, FlipStrategy stg)
    {
        int[] r = null;
        switch (stg)
        {
            case FlipStrategy.FULL:
                r = this.COMPLEX_TABLE_FULL;
                break;
            case FlipStrategy.H:
                r = this.COMPLEX_TABLE_H;
                break;
            case FlipStrategy.HV:
                r = this.COMPLEX_TABLE_HV;
                break;
            case FlipStrategy.SIMPLE:
                return new ResTile() { tile_res = new Inctor2(1, 1) };
        }
        int value = r[int256];
        Inctor2 tile_res = new Inctor2();
        var flip_x = (value & 4) == 4;
        var flip_y = (value & 2) == 2;
        value >>= 3;
        tile_res.y = value & 7;
        value >>= 3;
        tile_res.x = value & 7;
        return new ResTile() { tile_res = tile_res, flip_x = flip_x, flip_y = flip_y };

    }
    /// <summary>
    /// The cell becomes the index y * 7 + x, so (1,1) gives 8, and the big set with that ind
    /// supplies a random sprite; the result is null when no set matches.
    /// </summary>
    public Sprite GetBigSp(ResTile rt)
    {
        if (this.big_tiles == null)
        {
            return null;
        }
        int ind = rt.tile_res.y * 7 + rt.tile_res.x;
        foreach (var tar in this.big_tiles)
        {
            if (tar.ind == ind)
            {
                return tar.GenRandom();
            }
        }
        return null;
    }
    /// <summary>
    /// Uses the same y * 7 + x index but maps only 13 cells onto slots 0–12; for example, cell
    /// (1,1) gives 8 and slot 0. Any other cell returns null, and that quarter stays empty.
    /// </summary>
    public Sprite GetSmallSp(ResTile rt)
    {
        if (this.small_tiles == null)
        {
            return null;
        }
        int ind = rt.tile_res.y * 7 + rt.tile_res.x;
        int small_ind = -1;
        switch (ind)
        {
            case 8:
                small_ind = 0;
                break;
            case 1:
                small_ind = 1;
                break;
            case 0:
                small_ind = 2;
                break;
            case 7:
                small_ind = 3;
                break;
            case 14:
                small_ind =4;
                break;
            case 15:
                small_ind = 5;
                break;
            case 21:
                small_ind = 6;
                break;
            case 35:
                small_ind = 7;
                break;
            case 2:
                small_ind = 8;
                break;
            case 9:
                small_ind = 9;
                break;
            case 16:
                small_ind = 10;
                break;
            case 23:
                small_ind = 11;
                break;
            case 37:
                small_ind = 12;
                break;
        }
        if(small_ind == -1)
        {
            return null;
        }
        if(small_ind < 0|| small_ind >= this.small_tiles.Length)
        {
            return null;
        }
        return this.small_tiles[small_ind].GenRandom();
    }
}
