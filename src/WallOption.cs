/*
 * Terrain option that registers a wall sprite after whatever the base option renders for a cell.
 * ClearSpriteSettings makes sixteen sets, and RegSpriteSetting files sprites into them by their
 * leading number; InitRetarget can instead share the sets of another option. RenderWall packs
 * which DIRS neighbours hold this option into a bit pattern and maps it through the table for
 * flip_style to a set index. It then registers a random sprite from that set with the cell's
 * SpriteMerge.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class WallOption:TerrainOptionBase
{
    public enum FlipStyle
    {
        SIMPLE,
        CORNER,
        CORNER2,
        FULL,
    }

    public FlipStyle flip_style;

    public List<SpriteSet> wall_sps = new List<SpriteSet>();

    /// <summary>
    /// Counts every sprite that RegSpriteSetting accepts; ClearSpriteSettings resets it.
    /// </summary>
    public int total_found_sp;

    /// <summary>
    /// Takes the wall sets and the count from the option named by source_replace; the list is
    /// shared by reference, not copied.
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
        var opt = GlobalTerrain.dic_tex[source_replace] as WallOption;
        this.wall_sps = opt.wall_sps;
        this.total_found_sp = opt.total_found_sp;
    }

    /// <summary>
    /// Makes one empty set for each index the conversion tables can return; RegSpriteSetting relies
    /// on these sets existing.
    /// </summary>
    public void ClearSpriteSettings()
    {
        wall_sps = new List<SpriteSet>();
        for (var ind = 0; ind < 16; ind++)
        {
            this.wall_sps.Add(new SpriteSet());
        }
        total_found_sp = 0;
    }




    /// <summary>
    /// The number before the first underscore picks the set, and the next part is passed on: "2_b"
    /// calls wall_sps[2].RegSprite(sp, "b"). Negative or unparsable numbers are logged and dropped.
    /// </summary>
    public void RegSpriteSetting(Sprite sp)
    {
        string name = sp.name.ToLower();
        var pp2 = name.Split('_');
        int _ind = -1;
        if (int.TryParse(pp2[0], out _ind))
        {
            if (_ind < 0)
            {
                Debug.Log("drop: " + name);
                return;
            }
            total_found_sp++;
            if (pp2.Length > 1)
            {
                this.wall_sps[_ind].RegSprite(sp, pp2[1]);
            }
            else
            {
                this.wall_sps[_ind].RegSprite(sp);
            }
        }
        else
        {
            Debug.Log("drop: " + name);
            return;
        }



    }
    public override void RenderAtPos(TerrainRender_NEW terran, Inctor2 pos)
    {
        base.RenderAtPos(terran, pos);
        RenderWall(terran, pos);
    }
    void RenderWall(TerrainRender_NEW terran, Inctor2 pos)
    {
        // A neighbour counts only if its tile holds this asset's name.
        System.Func<Inctor2, bool> func = pp =>
        {
            if (terran.dic_tiles.ContainsKey(pp))
            {
                if (terran.dic_tiles[pp].Has(this.name))
                {
                    return true;
                }

            }

            return false;

        };

        var i16 = GetInt16(pos, func);
        var sps_ind = Convert16ToSPSIndex(i16);
        Sprite sp = GetWallSprite(sps_ind);



        // The wall is anchored half a cell below the cell; for example, pos (2,4) gives y = 3.5
        // and z = 0.035 - 1 = -0.965.
        Vector3 posi2 = pos + (Vector2)Vector3.down * 0.5f;
        posi2.z = posi2.y * 0.01f - 1;// 地板在 -1。墙永远在地板前，且在背后的墙远些基准-1
        terran.GetSPM(STG.toWP(pos), this).RegSprite(sp, posi2,
             Vector3.one, this.render_layer, pos,
             color * grandient.Evaluate(UnityEngine.Random.value));
    }

    public Sprite GetWallSprite(int sps_ind)
    {
        return wall_sps[sps_ind].GenRandom();
    }
    /// <summary>
    /// Bits follow the Inctor2.DIRS order, with the first direction in the highest bit; the result
    /// indexes the 16-entry conversion tables.
    /// </summary>
    public int GetInt16(Inctor2 pos, System.Func<Inctor2, bool> func)
    {
        int int16 = 0;
        foreach (var dd in Inctor2.DIRS)
        {
            var nposi = pos + dd;

            if (func.Invoke(nposi))
            {
                int16 += 1;
            }

            int16 = int16 << 1;
        }
        int16 = int16 >> 1;
        return int16;
    }

    int[] convert_table_FULL = new int[16]
    {
      0,   2, 4 ,6,
      1,   7,10,13,
      3,   8, 9,11 ,
      5,14, 12,15 
    };
    int[] convert_table_CORNER = new int[16]
      {
      0,   0, 0 ,5,
      0,   0,0,0,
      0,   0, 0 ,0 ,
      5,0, 0,0
      };
    int[] convert_table_CORNER2 = new int[16]
      {
      0,   0, 0 ,6,
      0,   0,0,0,
      0,   0, 0 ,0 ,
      5,0,0,0 
      };

    /// <summary>
    /// SIMPLE always uses set 0. CORNER maps patterns 3 and 12 to set 5 and every other pattern to
    /// 0. CORNER2 sends 3 to set 6 and 12 to set 5. FULL gives each of the 16 patterns its own set.
    /// </summary>
    int Convert16ToSPSIndex(int int16)
    {
        switch (flip_style)
        {
            case FlipStyle.SIMPLE:
                return 0;
            case FlipStyle.CORNER:
                {
                    return convert_table_CORNER[int16];
                }
            case FlipStyle.CORNER2:
                {
                    return convert_table_CORNER2[int16];
                }
            case FlipStyle.FULL:
                {
                    return convert_table_FULL[int16];
                }
        }
        return 0;
    }


    public struct ResTile
    {
        public int ind_sps;
        public bool flip_x;
        public bool flip_y;
    }
}
