/*
 * Turns the tiles on a rock option's logic layer into rock sprites of four sizes, taken from
 * sprite sets filled by RegSpriteSetting or shared from another option by InitRetarget.
 * RenderAtPos runs per tile. Its first call for a terrain runs OnMapPreRender, which marks tiles
 * SMALL or BIG, walks them bottom row first, merges BIG tiles into LARGE or HUGE blocks by free
 * space and chance, and stores the result in the terrain's dic_temp_prerender under the option's
 * name. Later calls draw a sprite only at block origins, placed and tinted by GenAuto and
 * RegToSPM, with optional gap fillers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class RockOption : TerrainOptionBase
{
    /// <summary>
    /// When above zero, RegToSPM drops the gradient tint and instead blends color toward black by
    /// tile altitude times this value.
    /// </summary>
    [Range(0, 1)]
    public float dark_value;
    /// <summary>
    /// ROCK marks edge tiles SMALL and grows square blocks (LARGE 2x2, HUGE 3x3). DECO grows the
    /// same squares but forces both chances to 1. PILLAR grows tall blocks (LARGE 1x3, HUGE 2x5)
    /// and starts every tile as BIG.
    /// </summary>
    public enum RockStyle
    {
        ROCK, DECO, PILLAR
    }
    public RockStyle rock_style;

    /// <summary>
    /// Uniform sprite scale; symmetry and random_mirror may flip its sign on x.
    /// </summary>
    public float auto_fill_scale = 1;
    /// <summary>
    /// Radius of the random offset added to each sprite; LARGE sprites use half of it and HUGE
    /// sprites a quarter.
    /// </summary>
    public float auto_fill_pos_random = 0.2f;
    /// <summary>
    /// Chance that a block with room for LARGE (huge_change: for HUGE) takes that size.
    /// OnMapPreRender overwrites both with 1 for DECO, and with 0 when the matching sprite set is
    /// empty.
    /// </summary>
    public float large_chance = 0.5f;
    public float huge_change = 0.5f;
    public bool fill_gap;
    public bool symmetry;//对称
    public bool random_mirror = true;
    /// <summary>
    /// Counts every sprite RegSpriteSetting files, including one that its set already held.
    /// </summary>
    public int total;

    /// <summary>
    /// Small sprites draw SMALL tiles. Medium ones draw BIG tiles and gap fillers. Large and huge
    /// ones draw LARGE and HUGE blocks.
    /// </summary>
    public SpriteSet sps_small;
    public SpriteSet sps_medium;
    public SpriteSet sps_large;
    public SpriteSet sps_huge;

    /// <summary>
    /// Offsets to the right, lower-right and below; HasGap needs all three tiles to carry this
    /// option.
    /// </summary>
    private Inctor2[] GAP_CONDITION = new Inctor2[]{
        new Inctor2(1,0),
        new Inctor2(1,-1),
        new Inctor2(0,-1)
    };

    /// <summary>
    /// Takes the four sprite sets of the option named by source_replace from GlobalTerrain.dic_tex,
    /// so it must run after that table is filled. The sets are assigned by reference, so both
    /// options then use the same set objects.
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
            return;
        }
        var tex_rock = GlobalTerrain.dic_tex[source_replace] as RockOption;
        sps_small = tex_rock.sps_small;
        sps_medium = tex_rock.sps_medium;
        sps_large = tex_rock.sps_large;
        sps_huge = tex_rock.sps_huge;
    }

    /// <summary>
    /// Gives each size a new empty set and zeroes total, so a following run of RegSpriteSetting
    /// starts from nothing.
    /// </summary>
    public void ClearSpriteSettings()
    {
        sps_small = new SpriteSet();
        sps_medium = new SpriteSet();
        sps_large = new SpriteSet();
        sps_huge = new SpriteSet();
        total = 0;
    }

    /// <summary>
    /// Files a sprite by the first letter of its lower-cased name: s is small, m medium, l large, h
    /// huge; any other letter is logged and dropped. For example, "L_Rare01" becomes "l_rare01" and
    /// goes to the large set's rare list. An empty name makes Substring throw.
    /// </summary>
    public void RegSpriteSetting(Sprite sp)
    {
        string full = sp.name.ToLower();
        string pref = full.Substring(0, 1);

        switch (pref)
        {
            case "s":
                sps_small.RegSprite(sp, full);
                total++;
                break;
            case "m":
                sps_medium.RegSprite(sp, full);
                total++;
                break;
            case "l":
                sps_large.RegSprite(sp, full);
                total++;
                break;
            case "h":
                sps_huge.RegSprite(sp, full);
                total++;
                break;
            default:
                Debug.Log("drop: " + full);
                break;
        }
    }

    /// <summary>
    /// Builds the block layout once per terrain and option. The early return on an existing entry
    /// under name lets later RenderAtPos calls skip straight to drawing.
    /// </summary>
    public void OnMapPreRender(TerrainRender_NEW terrain)
    {
        //收集要填充的对象
        string logic_name = GetLogicLayerName();
        if (terrain.dic_temp_prerender.ContainsKey(name))
        {
            return;
        }
        // size_map ends up holding only block origins and their sizes. index holds the tiles not
        // yet placed.
        Dictionary<Inctor2, AutoFillType> size_map = new Dictionary<Inctor2, AutoFillType>();
        List<Inctor2> index = new List<Inctor2>();

        foreach (KeyValuePair<Inctor2, MapDesignTile> kvp in terrain.dic_tiles)
        {
            // Only tiles that carry the logic layer take part; every other tile is never drawn by
            // this option.
            if (kvp.Value.HasLogic(logic_name))
            {
                // For ROCK, a tile with any neighbour that is missing or off the logic layer
                // becomes a SMALL edge rock. A tile with no such neighbour becomes BIG only if it
                // carries this option itself; otherwise it is skipped and never drawn.
                if (rock_style == RockStyle.ROCK) 
                {
                    if (terrain.GetNearbyCount(kvp.Key, delegate (Inctor2 pp)
                    {
                        if (!terrain.dic_tiles.ContainsKey(pp))
                        {
                            return true;
                        }
                        if (!terrain.dic_tiles[pp].HasLogic(logic_name))
                        {
                            return true;
                        }
                        return false;
                    }) == 0)
                    {
                        if (terrain.dic_tiles[kvp.Key].Has(name))
                        {
                            size_map.Add(kvp.Key, AutoFillType.BIG);
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else
                    {
                        size_map.Add(kvp.Key, AutoFillType.SMALL);
                    }
                } else
                {
                    // DECO and PILLAR never use SMALL: every layer tile starts as BIG.
                    size_map.Add(kvp.Key, AutoFillType.BIG);
                }
                index.Add(kvp.Key);
            }
        }
        // Orders by y, then x, ascending. Each origin is then the lowest, leftmost free cell, and
        // blocks grow toward +x and +y over unplaced tiles. For example, (3,1) comes before (0,2),
        // which comes before (1,2).
        index.Sort(delegate (Inctor2 a, Inctor2 b)
        {
            if (a.y != b.y)
            {
                return a.y > b.y ? 1 : -1;
            } else
            {
                if (a.x != b.x)
                {
                    return a.x > b.x ? 1 : -1;
                }
                return 0;
            }
        });
        // With an empty large or huge set that size is never chosen, so no block waits on a sprite
        // that GetAutoFillSP cannot supply.
        if (rock_style == RockStyle.DECO)
        {
            large_chance = 1;
            huge_change = 1;
        }
        if (sps_large.IsEmpty())
        {
            large_chance = 0;
        }
        if (sps_huge.IsEmpty())
        {
            huge_change = 0;
        }

        // Records size at pos and claims its footprint. Each covered cell leaves index, so it
        // never becomes an origin. Each covered cell except pos leaves size_map, so it draws
        // nothing. Footprints: PILLAR LARGE 1x3 and HUGE 2x5; other styles LARGE 2x2 and HUGE 3x3;
        // anything else 1x1. Removing a cell that is absent from either collection has no effect.
        void DealSize(Inctor2 pos, AutoFillType size)
        {
            size_map[pos] = size;
            if (rock_style == RockStyle.PILLAR)
            {
                int scale_a = 0;
                int scale_b = 0;
                switch (size)
                {
                    case AutoFillType.LARGE:
                        scale_a = 1;
                        scale_b = 3;
                        break;
                    case AutoFillType.HUGE:
                        scale_a = 2;
                        scale_b = 5;
                        break;
                    default:
                        scale_a = 1;
                        scale_b = 1;
                        break;
                }
                for (int i=0; i<scale_a; i++)
                {
                    for (int j = 0; j < scale_b; j++)
                    {
                        Inctor2 inc = pos + new Inctor2(i, j);
                        index.Remove(inc);
                        if (i != 0 || j != 0)
                        {
                            size_map.Remove(inc);
                        }
                    }
                }
            } else
            {
                int scale = 0;
                switch (size)
                {
                    case AutoFillType.LARGE:
                        scale = 2;
                        break;
                    case AutoFillType.HUGE:
                        scale = 3;
                        break;
                    default:
                        scale = 1;
                        break;
                }
                for (int i = 0; i < scale; i++)
                {
                    for (int j = 0; j < scale; j++)
                    {
                        Inctor2 inc = pos + new Inctor2(i, j);
                        index.Remove(inc);
                        if (i != 0 || j != 0)
                        {
                            size_map.Remove(inc);
                        }
                    }
                }
            }
        }

        // Each pass removes index[0] through DealSize, so the loop ends after at most one pass per
        // tile. A failed roll steps the size down from HUGE to LARGE to BIG. Example: max is HUGE,
        // huge_change is 0.5 and the roll of 0.7 fails; large_chance is 0.5 and the roll of 0.2
        // passes, so ROCK gets a 2x2 block.
        while (index.Count > 0)
        {
            Inctor2 pos = index[0];
            if (size_map[pos] == AutoFillType.SMALL)
            {
                DealSize(index[0], AutoFillType.SMALL);
                continue;
            }
            
            AutoFillType max_size = GetMaxSize(terrain, index[0], size_map);
            if (max_size == AutoFillType.HUGE)
            {
                if (UnityEngine.Random.value < huge_change)
                {
                    DealSize(index[0], AutoFillType.HUGE);
                    continue;
                }
                else
                {
                    max_size = AutoFillType.LARGE;
                }
            }
            if (max_size == AutoFillType.LARGE)
            {
                if (UnityEngine.Random.value < large_chance)
                {
                    DealSize(index[0], AutoFillType.LARGE);
                    continue;
                }
                else
                {
                    max_size = AutoFillType.BIG;
                }
            }
            if (max_size == AutoFillType.BIG)
            {
                DealSize(index[0], AutoFillType.BIG);
            }
        }

        // Stored under the asset name, the same key that the early return and
        // RenderByPrerenderData read.
        terrain.dic_temp_prerender.Add(name, size_map);
    }

    /// <summary>
    /// PILLAR checks a fixed tall 2x5 footprint; the other styles check a growing square.
    /// </summary>
    private AutoFillType GetMaxSize(TerrainRender_NEW terrain, Inctor2 pos, Dictionary<Inctor2, AutoFillType> size_map)
    {
        if (rock_style == RockStyle.PILLAR)
        {
            return GetMaxSize_Pillar(terrain, pos, size_map);
        }
        else
        {
            return GetMaxSize_Rock(terrain, pos, size_map);
        }
    }
    /// <summary>
    /// Grows a square from pos. Ring find_i checks the cells whose k or j equals find_i, which are
    /// the new row and column of a square find_i+1 wide. It stops at the first cell that is not
    /// still BIG in size_map. Ring 0 is pos itself, which is always BIG here. A stop at ring 1
    /// returns FinalSize(0), BIG. A stop at ring 2 returns LARGE. No stop leaves find_i at 3 and
    /// returns HUGE.
    /// </summary>
    private AutoFillType GetMaxSize_Rock(TerrainRender_NEW terrain, Inctor2 pos, Dictionary<Inctor2, AutoFillType> size_map)
    {
        bool find_fill = false;
        int find_i = 0;
        while (!find_fill && find_i < 3)
        {
            for (int k=find_i; k>=0; k--)
            {
                for (int j = find_i; j>=0; j--)
                {
                    if (k == find_i || j == find_i)
                    {
                        Inctor2 inc = pos + new Inctor2(k, j);
                        if (!size_map.ContainsKey(inc))
                        {
                            find_fill = true;
                        }
                        else if (size_map[inc] != AutoFillType.BIG)
                        {
                            find_fill = true;
                        }
                    }
                    if (find_fill) break;
                }
                if (find_fill) break;
            }
            if (!find_fill) {
                find_i++;
            }
        }
        return FinalSize(find_i - 1);
    }
    /// <summary>
    /// Scans the 2x5 HUGE footprint column by column. A cell that is not a free BIG tile blocks
    /// only if it lies on or below the diagonal (i &gt;= j) or is a GROUND tile; other missing
    /// cells are tolerated. A block in column 0 below row 3 gives BIG, and any other block gives
    /// LARGE. Example: (1,0) missing gives LARGE; (0,2) on GROUND gives BIG; no block keeps HUGE.
    /// </summary>
    private AutoFillType GetMaxSize_Pillar(TerrainRender_NEW terrain, Inctor2 pos, Dictionary<Inctor2, AutoFillType> size_map)
    {
        AutoFillType size = AutoFillType.HUGE;
        for (int i=0; i<2; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                Inctor2 inc = pos + new Inctor2(i, j);
                if (!size_map.ContainsKey(inc) || size_map[inc] != AutoFillType.BIG)
                {
                    if (i >= j || terrain.dic_tiles.ContainsKey(inc) && terrain.dic_tiles[inc].eva == MapDesignTileEva.GROUND)
                    {
                        if (i == 0 && j < 3)
                        {
                            size = AutoFillType.BIG;
                            break;
                        }
                        else
                        {
                            size = AutoFillType.LARGE;
                            break;
                        }
                    }
                }
            }
            // After a LARGE result, column 1 is still scanned, but it can only set LARGE again.
            if (size == AutoFillType.BIG)
            {
                break;
            }
        }
        return size;
    }

    /// <summary>
    /// Maps the count of free rings to a size; values outside 0 to 2 fall back to BIG.
    /// </summary>
    AutoFillType FinalSize(int size)
    {
        switch (size)
        {
            case 0:
                return AutoFillType.BIG;
            case 1:
                return AutoFillType.LARGE;
            case 2:
                return AutoFillType.HUGE;
            default:
                return AutoFillType.BIG;
        }
    }

    /// <summary>
    /// Runs per tile. The first call builds the shared layout, and the tile then draws only if it
    /// is a block origin.
    /// </summary>
    public override void RenderAtPos(TerrainRender_NEW terrain, Inctor2 pos)
    {
        OnMapPreRender(terrain);
        
        RenderByPrerenderData(terrain, pos);
    }

    void RenderByPrerenderData(TerrainRender_NEW terrain, Inctor2 pos)
    {
        AutoFillType t = AutoFillType.BIG;
        // Covered cells and skipped tiles have no entry, so they draw nothing.
        if (terrain.dic_temp_prerender[name].TryGetValue(pos, out t))
        {
            GenAuto(terrain, pos, t);
        }
    }

    void RegToSPM(TerrainRender_NEW terrain, SpriteMerge spm, Sprite sp, Inctor2 tile, Vector3 pos)
    {
        // A random point on the gradient tints the base color. Example of the altitude blend:
        // altitude 0.5 with dark_value 0.4 moves color 20% toward black.
        Color c = color * grandient.Evaluate(UnityEngine.Random.value);
        if (dark_value > 0)
        {
            c = Color.Lerp(color, Color.black, terrain.GetAltitudeValue(tile) * dark_value);
        }
        Vector3 scale = Vector3.one * auto_fill_scale;
        // With symmetry, a sprite whose tile plus offset lies right of x = 0 is mirrored.
        // random_mirror then flips half of all sprites again, which can undo that mirror.
        if (symmetry)
        {
            Vector3 world_tile = tile + (Vector2)pos;
            if (world_tile.x > 0)
            {
                scale.x = -scale.x;
            }
        }
        if (random_mirror && UnityEngine.Random.value < 0.5f)
        {
            scale.x = -scale.x;
        }

        spm.RegSprite(sp, pos,
            scale, render_layer, tile, c);
    }
    void GenAuto(TerrainRender_NEW terran, Inctor2 pos, AutoFillType fill_type)
    {

        Sprite sp = GetAutoFillSP(fill_type);
        
        if (sp == null)
        {
            return;
        }

        // Starts half a tile below pos. LARGE and HUGE shift right to the middle of their
        // footprint width (ROCK 2 and 3 wide, PILLAR 1 and 2 wide) and use a smaller jitter.
        Vector3 sprite_pos = (pos + Vector2.down * 0.5f);
        switch (fill_type)
        {
            case AutoFillType.LARGE:
                sprite_pos += (rock_style == RockStyle.PILLAR ? 0 : 0.5f) * Vector3.right
                    + (Vector3)UnityEngine.Random.insideUnitCircle * auto_fill_pos_random * 0.5f;
                break;
            case AutoFillType.HUGE:
                sprite_pos += (rock_style == RockStyle.PILLAR ? 0.5f : 1) * Vector3.right
                    + (Vector3)UnityEngine.Random.insideUnitCircle * auto_fill_pos_random * 0.25f;
                break;
            default:
                sprite_pos += (Vector3)UnityEngine.Random.insideUnitCircle * auto_fill_pos_random;
                break;
        }
        // Depth follows height: y = 10 gives z = -0.9, and y = -10 gives z = -1.1.
        sprite_pos.z = sprite_pos.y * 0.01f - 1;

        // The sprite merge is looked up by the tile's world position and this option; gap fillers
        // go into the same merge.
        SpriteMerge spm = terran.GetSPM(STG.toWP(pos), this);
        RegToSPM(terran, spm, sp, pos, sprite_pos);

        if (fill_gap)
        {
            FillGap(terran, spm, pos, fill_type);
        }
    }

    /// <summary>
    /// Uses the footprint width a and height b from DealSize. It walks the bottom row (i, 0) and,
    /// at the last column, the cells up the right edge (a-1, j). Each cell where HasGap holds gets
    /// a medium sprite half a tile right of and half a tile below that cell's normal spot. Example:
    /// ROCK LARGE checks (0,0), (1,0) and (1,1).
    /// </summary>
    void FillGap(TerrainRender_NEW terrain, SpriteMerge spm, Inctor2 pos, AutoFillType fill_type)
    {
        int a = 0, b = 0;
        switch (fill_type)
        {
            case AutoFillType.LARGE:
                a = rock_style == RockStyle.PILLAR ? 1 : 2;
                b = rock_style == RockStyle.PILLAR ? 3 : 2;
                break;
            case AutoFillType.HUGE:
                a = rock_style == RockStyle.PILLAR ? 2 : 3;
                b = rock_style == RockStyle.PILLAR ? 5 : 3;
                break;
            default:
                a = 1;
                b = 1;
                break;
        }
        Vector3 origin = (pos + Vector2.down * 0.5f);
        origin.z = 0.1f * origin.y;
        origin.z += -1;
        for (int i=0; i<a; i++)
        {
            Inctor2 cell = pos + new Inctor2(i, 0);
            if (HasGap(terrain, cell))
            {
                Sprite sp = GetAutoFillSP(AutoFillType.BIG);
                Vector3 sprite_pos = origin + new Vector3(i + 0.5f, -0.5f) + (Vector3)UnityEngine.Random.insideUnitCircle * auto_fill_pos_random;
                sprite_pos.z = sprite_pos.y * 0.01f - 1;
                RegToSPM(terrain, spm, sp, pos + new Inctor2(i,0), sprite_pos);
            }
            if (i == a - 1)
            {
                for (int j=1; j<b; j++)
                {
                    if (HasGap(terrain, pos + new Inctor2(i, j)))
                    {
                        Sprite sp = GetAutoFillSP(AutoFillType.BIG);
                        Vector3 sprite_pos = origin + new Vector3(i + 0.5f, j - 0.5f) + (Vector3)UnityEngine.Random.insideUnitCircle * auto_fill_pos_random;

                        sprite_pos.z = sprite_pos.y * 0.01f - 1;
                        RegToSPM(terrain, spm, sp, pos + new Inctor2(i, j), sprite_pos);
                    }
                }
            }
        }
    }

    /// <summary>
    /// True only when the tiles to the right, lower-right and below all exist and carry this
    /// option, so the filler covers the seam between four such tiles.
    /// </summary>
    bool HasGap(TerrainRender_NEW terrain, Inctor2 pos)
    {
        string name_self = name;
        foreach (var ip in GAP_CONDITION)
        {
            Inctor2 itg = ip + pos;
            if (!terrain.dic_tiles.ContainsKey(itg)
                || !terrain.dic_tiles[itg].Has(name_self))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// SMALL uses the small set, BIG medium, LARGE large and HUGE huge. Any other value, or a set
    /// that yields nothing, returns null, which GenAuto skips.
    /// </summary>
    public Sprite GetAutoFillSP(AutoFillType fill_type)
    {
        Sprite sp = null;
        switch (fill_type)
        {
            case AutoFillType.SMALL:
                sp = sps_small.GenRandom();
                break;
            case AutoFillType.BIG:
                sp = sps_medium.GenRandom();
                break;
            case AutoFillType.LARGE:
                sp = sps_large.GenRandom();
                break;
            case AutoFillType.HUGE:
                sp = sps_huge.GenRandom();
                break;
        }
        return sp;
    }
}

/// <summary>
/// Normal and rare sprite pools; each list holds a given sprite at most once.
/// </summary>
[System.Serializable]
public class SpriteSet
{
    public int ind;
    public List<Sprite> sps_normal = new List<Sprite>();
    public List<Sprite> sps_rarity = new List<Sprite>();

    public bool IsEmpty()
    {
        return sps_normal.Count == 0 && sps_rarity.Count == 0;
    }

    /// <summary>
    /// Names that contain "rare" go to the rare list, and all others, including the default empty
    /// tag, go to the normal list. Adding a sprite already in its list does nothing.
    /// </summary>
    public void RegSprite(Sprite sp, string latter = "")
    {
        if (latter != "" && latter.Contains("rare"))
        {
            if (!sps_rarity.Contains(sp))
            {
                sps_rarity.Add(sp);
            }

        }
        else
        {
            if (!sps_normal.Contains(sp))
            {
                sps_normal.Add(sp);
            }
        }
    }

    /// <summary>
    /// When rare sprites exist, about one call in ten picks one (Range(0, 1f) above 0.9). Otherwise
    /// it picks a normal sprite. It returns null when the normal list is empty, even if rare
    /// sprites exist.
    /// </summary>
    public Sprite GenRandom()
    {
        if (sps_rarity.Count != 0 && UnityEngine.Random.Range(0, 1f) > 0.9f)
        {
            return sps_rarity[UnityEngine.Random.Range(0, sps_rarity.Count)];
        }
        else if (sps_normal.Count > 0)
        {
            return sps_normal[UnityEngine.Random.Range(0, sps_normal.Count)];
        }
        return null;
    }
}
