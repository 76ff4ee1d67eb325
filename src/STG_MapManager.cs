/*
 * Owns the level's tile grid and answers area queries on it: searches over ground tiles, a search
 * narrowed to a cone along a path of wave nodes, and a ring-by-ring hunt for a buildable spot.
 * Every two seconds of game time it rebuilds each tile's power_zone and unlocked_by_unit flags
 * from the unit manager's live units. After that, every registered occupier gets to adjust the
 * grid. A separate coroutine recomputes tile reachability, spreading the work across frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class STG_MapManager : MonoBehaviour
{
    /// <summary>
    /// This is the Manhattan radius of the no-build diamond around each monster; at 2 it covers 13
    /// tiles.
    /// </summary>
    private const int ENEMY_RANGE = 2;
    
    public Dictionary<Inctor2, StgTile> dic_tiles;
    public List<IOccupier> occupiers = new List<IOccupier>();

    private float timer;

    /// <summary>
    /// Runs a two-phase search. The result of searching len_min steps from start seeds a second
    /// search of len_max - len_min steps, and both phases pass only GROUND cells.
    /// </summary>
    public List<Inctor2> BreathSimple(Inctor2 start, int len_max, int len_min = 0)
    {
        var sc1 = new BreathSearch();
        var list_al = sc1.DoSearch(start, len_min, BreathCheck_Simple);
        var sc2 = new BreathSearch();
        var list_to = sc2.DoSearch(list_al, len_max - len_min, BreathCheck_Simple);
        return list_to;
    }
    public List<Inctor2> BreathSimple(List<Inctor2> start, int step)
    {
        var sc1 = new BreathSearch();
        var list_to = sc1.DoSearch(start, step, BreathCheck_Simple);
        return list_to;
    }

    /// <summary>
    /// Grows a square around start by one row and one column per pass and tests only that new edge.
    /// dc 0 tests (0,0); dc 1 sets last_ring to 1 and tests (0,1), (1,0) and (1,1); dc 2 sets
    /// last_ring to -1 and tests the row and column at -1. It returns the first offset for which
    /// CanBuildCallback gives 1, or null after len_max passes.
    /// </summary>
    public Inctor2? BreathBuildable(Inctor2 start, int build_size, int len_max = 10)
    {
        for (int dc = 0; dc < len_max; dc++)
        {
            int start2 = -(dc / 2);
            int end2 = (dc + 1) / 2;
            int last_ring = end2 + start2 > 0 ? end2 : start2;
            for (int dx = start2; dx <= end2; dx++)
            {
                for (int dy = start2; dy <= end2; dy++)
                {
                    if (dx == last_ring || dy == last_ring)
                    {
                        var p = start + new Inctor2(dx, dy);
                        
                        int bvr = ConstData.CanBuildCallback(p, build_size, false, false, false, false);
                        if(bvr == 1)
                            return p;
                    }
                }
            }
        }
        return null;
    }
    private BreathSearch.ClientRes BreathCheck_Simple(Inctor2 p)
    {
        var cr = new BreathSearch.ClientRes();
        cr.stg = BreathSearch.ClientResStrategy.WALL;
        if (dic_tiles.ContainsKey(p))
        {
            var t = dic_tiles[p];
            if (t.terrain_eva == MapDesignTileEva.GROUND)
            {
                cr.stg = BreathSearch.ClientResStrategy.PASS;
            }
        }
        return cr;
    }

    /// <summary>
    /// Falls back to BreathSimple when there are no wave nodes, when either end has no nearest
    /// node, or when the shortest path has fewer than two nodes.
    /// </summary>
    public List<Inctor2> BreathByWave(Inctor2 start, Inctor2 to, int len_max, int len_min = 0)
    {
        if (STG.level_data.wave_nodes.Count == 0)
        {
            return BreathSimple(start, len_max, len_min);
        }
        
        string node_id = STG.level_data.GetNearestNodeId(STG.toWP(to));
        string node_id2 = STG.level_data.GetNearestNodeId(STG.toWP(start));
        if(string.IsNullOrEmpty(node_id) || string.IsNullOrEmpty(node_id2))
        {
            return BreathSimple(start, len_max, len_min);
        }
        var target_node = STG.level_data.dic_id_node[node_id];
        var cur_node = STG.level_data.dic_id_node[node_id2];
        var wave = STG.level_data.CalShortPath(target_node.node_id, cur_node.node_id);
        if (wave.Count <= 1)
        {
            return BreathSimple(start, len_max, len_min);
        }
        var sc = new BreathSearch();

        List<Inctor2>  list_al = new  List<Inctor2> ();
        
        var dir = STG.toWP(STG.level_data.GetFlip(STG.level_data.dic_id_node[wave[wave.Count - 2]].pos) - STG.level_data.GetFlip(STG.level_data.dic_id_node[wave[wave.Count - 1]].pos));
        // Only the outer search is narrowed to the cone; the first len_min steps use the plain
        // ground check.
        if (len_min > 0)
        {
            list_al = sc.DoSearch(start, len_min, BreathCheck_Simple);
        }
        else
        {
            list_al.Add(start);
        }
        var sc1 = new BreathSearch();
        var list_to = sc1.DoSearch(list_al, len_max - len_min, (p) =>
        {
            var cr = new BreathSearch.ClientRes();
            cr.stg = BreathSearch.ClientResStrategy.WALL;
            if (dic_tiles.ContainsKey(p))
            {
                var t = dic_tiles[p];
                if (t.terrain_eva == MapDesignTileEva.GROUND)
                {
                    // Vector2.Angle returns 0 to 180, so this only turns an exact 180 into 0,
                    // which lets cells directly against dir pass as well. With dir (1,0), an
                    // offset of (2,1) is about 27 degrees and passes, while (1,2) is about 63
                    // degrees and stays a wall.
                    float angle_bet = Vector2.Angle(dir, STG.toWP(p - start));
                    if (angle_bet >= 180)
                    {
                        angle_bet -= 180;
                    }
                    if (angle_bet <= 40)
                    {
                        cr.stg = BreathSearch.ClientResStrategy.PASS;
                    }
                }
            }
            return cr;
        });
        return list_to;
    }

    void Update()
    {
        // Subtracting 2 instead of zeroing keeps the leftover time, and a long frame still
        // triggers only one refresh.
        timer += STG.game_delta_time;
        if (timer > 2f)
        {
            timer -= 2f;
            RefreshBuildable();
        }
    }

    public void RefreashReachable()
    {
        StartCoroutine(Proc_RefreashReachable());
    }

    /// <summary>
    /// Each frame handles roughly dic_tiles.Count * deltaTime / 4 tiles, so a full pass takes about
    /// four seconds; 10000 tiles at 0.02 s frames yield after about 50 tiles. The local timer
    /// shadows the field that Update uses, so the refresh cadence is left untouched.
    /// </summary>
    IEnumerator Proc_RefreashReachable()
    {
        int counter = 0;
        float timer = Time.deltaTime;
        foreach (var t in dic_tiles.Values)
        {
            t.reachable = ConstData.Reachable(STG.self.player_base_pos, STG.toWP(t.pos));
            if (counter++ > dic_tiles.Count * timer / 4)
            {
                yield return null;
                timer += Time.deltaTime;
            }
        }
    }
    public void RefreshBuildable()
    {
        foreach (var t in dic_tiles.Values)
        {
            t.power_zone = false;
            t.unlocked_by_unit = true;        
        }

        foreach (var u in STG.self.unit_manager.all.Keys)
        {
            Inctor2 p = new Inctor2();
            // The power zone is a disc of radius v around the unit: with v at 2, the offsets -2..2
            // that lie within distance 2 give 13 tiles. This step doesn't continue, so the unit
            // still goes through the checks below.
            float v = u.unit_data.gen_power_zone.value;
            if (u.unit_data.gen_power_zone.value  > 0)
            {
                p = u.sd.unit_type == UNIT_TYPE.BD ? u.bd_pos : STG.toGrid(u.transform.position);
                for (float dx = -v; dx <= v; dx++)
                {
                    for (float dy = -v; dy <= v; dy++)
                    {
                        Vector2 vp = new Vector2(dx, dy);
                        if (Vector2.Distance(Vector2.zero, vp) > v)
                        {
                            continue;
                        }
                        Inctor2 pos = new Inctor2(vp) + p;
                        if (dic_tiles.ContainsKey(pos))
                        {
                            dic_tiles[pos].power_zone = true;
                        }
                    }
                }
            }

            // 守卫的点位不能放
            if (u.sd.unit_type == UNIT_TYPE.GUARD)
            {
                // A guard blocks only its own tile and skips the monster and player checks below,
                // whatever its faction.
                var pos = STG.toGrid(u.transform.position);
                if (dic_tiles.ContainsKey(pos))
                {
                    dic_tiles[pos].unlocked_by_unit = false;
                }
                continue;
            }

            //怪物禁建造范围
            if (u.fraction == Fraction.MONSTER)
            {
                var monster_bd_pos = STG.toGrid(u.transform.position);
                for (int dx = -ENEMY_RANGE; dx <= ENEMY_RANGE; dx++)
                {
                    // r shrinks as |dx| grows, which gives a diamond with column heights 1, 3, 5,
                    // 3, 1.
                    int r = ENEMY_RANGE - Mathf.Abs(dx);
                    for (int dy = -r; dy <= r; dy++)
                    {
                        p.x = monster_bd_pos.x + dx;
                        p.y = monster_bd_pos.y + dy;
                        if (dic_tiles.ContainsKey(p))
                        {
                            dic_tiles[p].unlocked_by_unit = false;
                        }

                    }
                }
                continue;
            }

            //玩家BD禁建造范围
            if (u.fraction == Fraction.PLAYER)
            {
                if (u.sd.unit_type == UNIT_TYPE.BD)
                {
                    continue;
                }
                
                if (u.sd.bd_size <= 0)//0代表这单位不占据瓦片。比如子弹
                {
                    continue;
                }
                var bd_pox = STG.toGrid(u.transform.position);
                // range centres odd sizes and anchors even sizes at the low corner. Size 3 gives
                // range 1 and covers pos-1..pos+1; size 2 gives range 0 and covers pos..pos+1.
                var range = (u.sd.bd_size - 1) / 2;
                for (int i = 0; i < u.sd.bd_size; i++)
                {
                    for (int j = 0; j < u.sd.bd_size; j++)
                    {
                        p = new Inctor2(bd_pox.x - range + i, bd_pox.y - range + j);
                        if (dic_tiles.ContainsKey(p))
                        {
                            dic_tiles[p].unlocked_by_unit = false;
                        }
                    }
                }
                continue;
            }
        }

        // Occupiers run after every unit pass, so their changes stand for this refresh.
        foreach (var occ in occupiers)
        {
            occ.DoOccupy(this);
        }
    }

    public void RegOccupy(IOccupier occupier)
    {
        if (occupiers.Contains(occupier))
        {
            return;
        }
        occupiers.Add(occupier);
    }
    public void UnRegOccupy(IOccupier occupier)
    {
        if (!occupiers.Contains(occupier))
        {
            return;
        }
        occupiers.Remove(occupier);
    }
}
