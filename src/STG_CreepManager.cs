/*
 * Owns all creeps, keyed by texture name and then by the tile where each was seeded. AddCreepValue
 * creates or refreshes a creep and grows it. OnUpdate re-renders dirty textures at most every
 * RENDER_TICK seconds. Once a creep's lifetime runs out, OnUpdate withers it each frame and drops
 * it when it is empty. Init hooks unit creation so that bug buildings get a creep effect.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class STG_CreepManager
{
    /// <summary>
    /// 到期時間
    /// </summary>
    public const float DOWN_TIMER = 3;

    public const float RENDER_TICK = 2;

    public List<STG_Creep> dirty_tex = new List<STG_Creep>();

    float render_timer = 0;

    Dictionary<string,Dictionary<Inctor2,STG_Creep>> creeps= new Dictionary<string, Dictionary<Inctor2, STG_Creep>>();

    public void Init()
    {
        // Bug-race buildings of size 1 get BUG_CREEP_M; every other size gets BUG_CREEP_L.
        STG.self.unit_manager.EVENT_UNIT_CREATE += delegate (STG_Unit u)
        {
            if (u.sd.unit_type == UNIT_TYPE.BD && u.sd.unit_race == UNIT_RACE.BUG)
            {
                if (u.sd.bd_size == 1)
                {
                    u.effect_host.AddUnitEffect(SDBase<SD_Effect>.dic["BUG_CREEP_M"],null, -1, false);
                }
                else
                {
                    u.effect_host.AddUnitEffect(SDBase<SD_Effect>.dic["BUG_CREEP_L"], null, -1, false);
                }
            }
        };
    }

    /// <summary>
    /// Each seed position holds its own creep. A repeat call at the same position resets that
    /// creep's lifetime to DOWN_TIMER and grows it, using value as the range.
    /// </summary>
    public void AddCreepValue(string creep_tex, Inctor2 pos,float value)
    {
        if (!creeps.ContainsKey(creep_tex))
        {
            creeps.Add(creep_tex, new Dictionary<Inctor2, STG_Creep>());
        }
        if (!creeps[creep_tex].ContainsKey(pos))
        {
            creeps[creep_tex].Add(pos,new STG_Creep(creep_tex));
        }
        creeps[creep_tex][pos].life_time = DOWN_TIMER;
        creeps[creep_tex][pos].Grow(pos, value);
    }

    public void OnUpdate()
    {
        //定時渲染
        render_timer -= STG.game_delta_time;
        // Rendering waits for the timer, so dirty creeps pile up and are drawn together.
        if (dirty_tex.Count > 0 && render_timer <= 0)
        {
            render_timer = RENDER_TICK;

            TerrainRender_NEW render = STG.self.map_render_spm as TerrainRender_NEW;

            //遍歷
            while (dirty_tex.Count > 0)
            {
                // Gathers every dirty creep that shares the first one's texture, removes them, and
                // renders their combined bounds in a single call. Each pass removes at least one
                // entry, so the loop ends.
                string sametex = dirty_tex[0].tex;
                temp_bounds.Clear();
                for (int i = dirty_tex.Count - 1; i >= 0; i--)
                {
                    if (dirty_tex[i].tex == sametex)
                    {
                        temp_bounds.Add(dirty_tex[i].bounds);
                        dirty_tex.RemoveAt(i);
                    }
                }        
                render.Render(GlobalTerrain.dic_tex[sametex], temp_bounds.ToArray());
            }
        }

        //更新後退
        foreach (var k in creeps.Keys.ToArray())
        {
            foreach (var c in creeps[k].Keys.ToArray())
            {
                // The lifetime counts down first; only after it runs out does the creep wither,
                // once per frame.
                if (creeps[k][c].life_time > 0)
                {
                    creeps[k][c].life_time -= STG.game_delta_time;

                }
                else
                {
                    creeps[k][c].Wither();
                    if (creeps[k][c].IsDead)
                    {
                        // Removing entries here is allowed because the keys were copied with
                        // ToArray.
                        creeps[k].Remove(c);
                        if (creeps[k].Count == 0)
                        {
                            creeps.Remove(k);
                        }
                    }
                }
            }
        }


    }

    /// <summary>
    /// 給定tex，判斷tile是否alreay creeped
    /// </summary>
    public bool IsCreepByOther(string tex, Inctor2 pos)
    {
        // True if any creep of this texture, including the caller, has pos growing or finished.
        // creeps must already hold an entry for tex.
        connect_creep.Clear();

        foreach (var i in creeps[tex])
        {
            if (i.Value.IsCreepPos(pos))
            {
                connect_creep.Add(i.Value);
            }
        }
        if (connect_creep.Count > 0)
        {
            return true;
        }
        return false;
    }

    List<Bounds> temp_bounds = new List<Bounds>();

    List<STG_Creep> connect_creep = new List<STG_Creep>();
}
