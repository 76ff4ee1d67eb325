/*
 * Spreads one creep texture over tiles from a centre and lets it recede. A tile is either growing,
 * with a progress value in dic_value, or finished, in creeped_pos. Finishing a tile writes the
 * texture into the terrain tile's data, queues the tile in dirty_pos, registers the creep in the
 * manager's dirty_tex for re-rendering, and opens the neighbouring tiles as growing. Withering
 * lowers growing values. A tile that reaches zero clears its texture unless another creep of the
 * same texture still covers it, then turns its finished neighbours back into growing tiles at
 * value 1, so the creep erodes from its edge inward.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class STG_Creep
{
    public const float FIN_VALUE = 1;
    public const float GROW_SPEED = 0.5f;
    public const float DOWN_SPEED = 0.25f;

    //邊緣減弱
    public const float WEAK_RATE = 0.6f;

    public string tex;
    public float life_time = 0;

    public bool IsDead
    {
        get
        {
            return dic_value.Count + creeped_pos.Count+dirty_pos.Count<=0;
        }
    }

    /// <summary>
    /// Box enclosing every growing, finished and dirty tile; returns a default Bounds when all
    /// three are empty.
    /// </summary>
    public Bounds bounds
    {
        get
        {
            Bounds bound = new Bounds();
            if (creeped_pos.Count + dic_value.Count + dirty_pos.Count == 0)
            {
                return bound;
            }
            List<Inctor2> list = new List<Inctor2>(creeped_pos);
            list.AddRange(dic_value.Keys.ToArray());
            list.AddRange(dirty_pos);

            Inctor2 first = list[0];

            bound.center = first.toVector();
            bound.size = Vector3.zero;
            foreach (Inctor2 i2 in list)
            {
                bound.Encapsulate(i2.toVector());
            }
            return bound;
        }
    }

    public List<Inctor2> dirty_pos = new List<Inctor2>();


    //增長中的
    Dictionary<Inctor2, float> dic_value = new Dictionary<Inctor2, float>();
    //增長完成且符合長條件地磚的
    List<Inctor2> creeped_pos = new List<Inctor2>();

    public STG_Creep(string tex)
    {
        this.tex = tex;
    }

    /// <summary>
    /// The first call stamps a disc whose radius is range rounded to the nearest integer, finishing
    /// every cell at once. Later calls only advance growing tiles within range + 0.5 of center.
    /// </summary>
    public void Grow(Inctor2 center, float range)
    {
        if (creeped_pos.Count == 0)
        {
            var shape = GenShape((int)(range + 0.5f));
            foreach (var i in shape)
            {
                var c = center + i;
                FinPos(c);
            }
        }
        else
        {


            foreach (var k in dic_value.Keys.ToArray())
            {
                float dis = Vector2.Distance(center.toVector(), k.toVector());
                if (dis > range + 0.5f)
                {
                    continue;
                }

                float growvalue = GROW_SPEED * STG.game_delta_time;

                // Growth falls off linearly with distance: at dis = range / 2 it is 70% of the
                // base amount, and at dis = range it is 40%.
                growvalue -= growvalue * WEAK_RATE * dis / range;

                // Each tile has a 30% chance per call to gain a random fraction of that amount, so
                // growth is uneven.
                if (Random.value <= 0.3)
                {
                    if (growvalue < 0)
                    {
                        continue;
                    }
                    dic_value[k] += growvalue * Random.value;

                    if (dic_value[k] >= FIN_VALUE)
                    {
                        FinPos(k);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only growing tiles lose progress here. Finished tiles are affected only when a neighbour
    /// hits zero and RemovePos reopens them.
    /// </summary>
    public void Wither()
    {
        foreach (var k in dic_value.Keys.ToArray())
        {
            dic_value[k] -= DOWN_SPEED * STG.game_delta_time;
            if (dic_value[k] <= 0)
            {
                RemovePos(k);
            }
        }
    }

    /// <summary>
    /// 是否achieve充足條件
    /// </summary>
    public bool IsCreepPos(Inctor2 pos)
    {
        // Counts growing tiles as well as finished ones.
        if(dic_value.ContainsKey(pos) || creeped_pos.Contains(pos))
        {
            return true;
        }
        return false;
    }

    void FinPos(Inctor2 pos)
    {
        // Stops a tile from being finished a second time.
        if (!creeped_pos.Contains(pos))
        {
            creeped_pos.Add(pos);
            dic_value.Remove(pos);
            //成功achieve，放入待修改列表
            TerrainRender_NEW render = STG.self.map_render_spm as TerrainRender_NEW;
            // Only ground tiles that do not yet carry this texture are written and marked for
            // re-rendering.
            if (render.dic_tiles.ContainsKey(pos)&&render.dic_tiles[pos].eva == MapDesignTileEva.GROUND)
            {
                if (!render.dic_tiles[pos].data.ContainsKey(tex))
                {
                    render.dic_tiles[pos].data.Add(tex, 0);
                    dirty_pos.Add(pos);
                    if (!STG.self.creep_manager.dirty_tex.Contains(this))
                    {
                        STG.self.creep_manager.dirty_tex.Add(this);
                    }
                }
            }
        }

        //開放周圍
        foreach (var d in Inctor2.DIRS)
        {
            // Each neighbour in Inctor2.DIRS that is neither finished nor growing starts growing
            // at 0. This runs even when the tile was already finished.
            var to = pos + d;
            if (!creeped_pos.Contains(to) && !dic_value.ContainsKey(to))
            {
                dic_value.Add(to, 0);
            }
        }
    }

    void RemovePos(Inctor2 pos)
    {
        // Acts only if the tile was still growing; Remove returns false otherwise.
        if (dic_value.Remove(pos))
        {
            TerrainRender_NEW render = STG.self.map_render_spm as TerrainRender_NEW;
            // Leaves the terrain texture in place when another creep of the same texture covers
            // this tile.
            if (!STG.self.creep_manager.IsCreepByOther(tex,pos))
            {
                if (render.dic_tiles.ContainsKey(pos) && render.dic_tiles[pos].eva == MapDesignTileEva.GROUND)
                {
                    if (render.dic_tiles[pos].data.ContainsKey(tex))
                    {                        
                        render.dic_tiles[pos].data.Remove(tex);
                        dirty_pos.Add(pos);
                        if (!STG.self.creep_manager.dirty_tex.Contains(this))
                        {
                            STG.self.creep_manager.dirty_tex.Add(this);
                        }
                    }
                }
            }


            //開放周圍
            foreach (var d in Inctor2.DIRS)
            {
                var to = pos + d;
                // Finished neighbours drop back to growing at full value 1. At DOWN_SPEED 0.25 per
                // second, they take 4 seconds of withering to reach zero.
                if (creeped_pos.Contains(to))
                {
                    dic_value.Add(to, 1);
                    creeped_pos.Remove(to);
                }
            }
        }
    }

    /// <summary>
    /// Returns the offsets of cells whose centres lie within rad of the origin, searching a square
    /// 2rad cells wide. Example: rad 2 checks 16 cells and drops the 4 corners, whose centres give
    /// 1.5² + 1.5² = 4.5 &gt; 4, leaving 12.
    /// </summary>
    List<Inctor2> GenShape(int rad)
    {
        List<Inctor2> output = new List<Inctor2>();

        float lr = rad * rad;
        for (int i = -rad; i < rad; i++)
        {
            for (int j = -rad; j < rad; j++)
            {
                float ax = Mathf.Pow(Mathf.Abs(i + 0.5f), 2);
                float ay = Mathf.Pow(Mathf.Abs(j + 0.5f), 2);

                if (ax + ay <= lr)
                {
                    Inctor2 nc = new Inctor2(i, j);
                    output.Add(nc);
                }
            }
        }

        return output;
    }

    /// <summary>
    /// Merges another creep into this one. Shared growing tiles keep the higher value, the other's
    /// growing tiles are copied unless they are already finished here, and its finished tiles
    /// become finished here. Terrain data and dirty lists are left untouched.
    /// </summary>
    public void Connect(STG_Creep other)
    {
        foreach(var k in other.dic_value.Keys)
        {
            if (dic_value.ContainsKey(k))
            {
                dic_value[k] = Mathf.Max(dic_value[k], other.dic_value[k]);
            }
            else if (!creeped_pos.Contains(k))
            {
                dic_value.Add(k, other.dic_value[k]);
            }
        }
        foreach (var cp in other.creeped_pos)
        {
            if (!creeped_pos.Contains(cp))
            {
                creeped_pos.Add(cp);
                dic_value.Remove(cp);
            }
        }
    }
}
