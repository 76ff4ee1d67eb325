/*
 * Map mutator effects that read their parameters from the effect data in OnStart and then act on
 * the battle. They cover a delayed assault wave dropped near the player base, a one-off scatter of
 * monster mines, periodic attacks on resource nodes the player holds, a random monster spawn,
 * skill jamming, troop defection, and damage to the player base on troop deaths or lost nodes.
 * Several of them subscribe to global events in OnStart and unsubscribe in OnEnd, so each pair
 * must stay matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Waits time seconds, showing a warning five seconds before, then generates an attack group of
/// strength force and drops its units near the player base.
/// </summary>
[xc.ExportCSLua]
public class Effect_MUT_ASSAULT_TEAM : Effect
{
    public float time;
    public float force;
    float timer;

    bool is_start;

    bool is_warn;
    public override void OnStart()
    {
        base.OnStart();
        time = sd.main.GetAsFloat("time");
        force = sd.main.GetAsFloat("force");
    }

    MonsterGenResult res;
    public override void OnUpdate()
    {
        base.OnUpdate();
        timer += STG.game_delta_time;

        // The warning fires once, when fewer than five seconds remain. With time 30, it fires on
        // the first frame where timer passes 25. With time 5 or less, it fires on the first frame.
        if(!is_warn && (timer + 5 > time))
        {
            is_warn = true;
            STG.self.ui.imp_note.Show("", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG", "warn_assault_team"));
        }

        if(!is_start)
        {
            if(timer > time)
            {
                is_start = true;
                res = MonsterGenAdvanced.GenMonsterGroupComplex(STG.level_data,force,GROUP_TYPE.ATK);
                // Resetting timer here makes it count from the moment the group was generated, for
                // the drop phase below.
                timer = 0;
            }
        }
        else
        {
            // Once 0.2 s have passed since generation, each following frame takes the first
            // remaining unit off the list. When the list is empty, the effect marks itself for
            // deletion.
            if(timer > 0.2f)
            {
                if(res.units.Count > 0)
                {
                    MonsterGenUnit u = res.units[0];
                    res.units.RemoveAt(0);
                    // The position is chosen now, on a ring around the base. The unit itself is
                    // created only when the drop-pod effect calls back with that position.
                    STG.self.DoUnitCreateFX(STG.GetRandomPos_Ring(STG.self.player_base_pos,4,3), (Vector2 wpos) =>
                    {
                        MonsterGenAdvanced.CreateUnit(wpos,u);
                    }, "U_DROPPOD_MACHINE_S", 1, 0);
                }
                else
                {
                    this.tobedel = true;
                }
            }
        }
    }

}

/// <summary>
/// Runs once at start. Each ground tile with no building, lying at least 8 from the player base,
/// gets a monster-side mine_sd building with probability rd.
/// </summary>
[xc.ExportCSLua]
public class Effect_MUT_MINE_FIELD : Effect
{
    public string mine_sd;
    public float rd;

    public override void OnStart()
    {
        base.OnStart();
        mine_sd = sd.main.GetAsString("unit");
        rd = sd.main.GetAsFloat("rd");
        foreach(StgTile tile in STG.self.map_manager.dic_tiles.Values)
        {
            if(tile.terrain_eva != MapDesignTileEva.GROUND)
            {
                continue;
            }    
            if(tile.bd != null)
            {
                continue;
            }
            // Random.value lies in [0,1], so rd 0.1 keeps about one eligible tile in ten, and rd 1
            // keeps every eligible tile.
            if(UnityEngine.Random.value > rd)
            {
                continue;
            }
            if(Vector2.Distance(STG.self.player_base_pos ,tile.pos.toVector()) < 8)
            {
                continue;
            }


            STG.self.BuildBD(mine_sd,tile.pos,Fraction.MONSTER ,null);
        }
    }
}

/// <summary>
/// Every interval seconds, sends an attack group against one random resource node held by the
/// player, with a warning five seconds before. The group's strength grows with played time.
/// </summary>
[xc.ExportCSLua]
public class Effect_MUT_RES_ASSAULT : Effect
{
    public float interval;
    public float force;
    public float force_time_mul;
    float timer;
    public override void OnStart()
    {
        base.OnStart();
        interval = sd.main.GetAsFloat("interval");
        force = sd.main.GetAsFloat("force");
        force_time_mul = sd.main.GetAsFloat("time_mul");
    }

    private List<MapNode> temp_res_node = new List<MapNode>();

    private bool is_warn;
    public override void OnUpdate()
    {
        base.OnUpdate();
        timer += STG.game_delta_time;
        // The player-held resource nodes are gathered here only to decide whether to warn. is_warn
        // stops repeat warnings until the attack resets it. If no such node exists, this scan
        // repeats every frame until the attack.
        if(timer + 5 > interval && !is_warn)
        {
            temp_res_node.Clear();
            foreach(MapNode node in STG.level_data.nodes)
            {
                if(node.core_unit == null)
                {
                    continue;
                }
                if(node.core_unit == STG.level_data.player_base)
                {
                    continue;
                }
                if(!(node is Node_Resource))
                {
                    continue;
                }
                if(node.core_unit.fraction != Fraction.PLAYER)
                {
                    continue;
                }
                temp_res_node.Add(node);
            }
            if(temp_res_node.Count > 0)
            {
                STG.self.ui.imp_note.Show("", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG", "warn_res_assault"));
                is_warn = true;
            }
        }
        if(timer > interval)
        {
            // Subtracting interval keeps the overshoot. The node list is rebuilt from current
            // ownership rather than reused from the warning scan.
            timer -= interval;
            is_warn = false;
            temp_res_node.Clear();
            foreach(MapNode node in STG.level_data.nodes)
            {
                if(node.core_unit == null)
                {
                    continue;
                }
                if(node.core_unit == STG.level_data.player_base)
                {
                    continue;
                }
                if(!(node is Node_Resource))
                {
                    continue;
                }
                if(node.core_unit.fraction != Fraction.PLAYER)
                {
                    continue;
                }
                temp_res_node.Add(node);
            }

            if(temp_res_node.Count>0)
            {
                // The int overload of Random.Range excludes its upper bound, so every index from 0
                // to Count-1 can be picked.
                var rd_node = temp_res_node[UnityEngine.Random.Range(0, temp_res_node.Count)];
                var res = MonsterGenAdvanced.GenMonsterGroupComplex(STG.level_data, GetForce(), GROUP_TYPE.ATK);
                foreach(MonsterGenUnit unit in res.units)
                {
                    // Each unit gets its own climb-out effect at the node's position, and the
                    // callback places the new unit on a ring around that centre.
                    STG.self.DoUnitCreateFX(rd_node.pos.toVector(), (Vector2 center) =>
                    {
                       MonsterGenAdvanced.CreateUnit(STG.GetRandomPos_Ring(center,5,3), unit);
                   },"U_CLIMB_OUT_BUG_S" ,1,0);
                }
            }
        }
    }
    private float GetForce()
    {
        // Strength scales linearly: force 10 with time_mul 0.01 at played_time 300 gives 10 × (1 +
        // 3) = 40.
        return force * (1f + force_time_mul * STG.self.played_time);
    }

}

/// <summary>
/// At start, spawns one monster unit of type unit on a randomly drawn tile. The tile must be
/// ground, unlocked, free of buildings, and at least 8 from every map node.
/// </summary>
[xc.ExportCSLua]
public class Effect_MUT_GEN_UNIT_RD_POS : Effect
{
    public string unit;
    public override void OnStart()
    {
        base.OnStart();
        unit = sd.main.GetAsString("unit");
        WeightedList<Inctor2> weighted = new WeightedList<Inctor2>();
        foreach (StgTile tile in STG.self.map_manager.dic_tiles.Values)
        {
            if (tile.terrain_eva != MapDesignTileEva.GROUND)
            {
                continue;
            }
            if(!tile.unlocked_by_unit)
            {
                continue;
            }     
            if (tile.bd != null)
            {
                continue;
            }
            bool skip = false   ;
            foreach(MapNode node in STG.level_data.nodes)
            {
                if(Inctor2.Distance(node.pos,tile.pos) < 8)
                {
                    skip = true;
                    break;
                }
            }
            if(skip)
            {
                continue;
            }
            // Every eligible tile is added with the same weight of 1.
            weighted.Add(tile.pos, 1);
        }

        STG.self.CreateUnitFromSD(unit, weighted.GetRemove().toVector(), Fraction.MONSTER);
    }
    
}

/// <summary>
/// While active, blocks every skill cast by setting the usable result to BLOCK in the pre-cast
/// event. It also plays the configured visual effect at the main camera's position when it starts.
/// </summary>
[xc.ExportCSLua]
public class Effect_Skill_Jammer : Effect
{
    public override void OnStart()
    {
        base.OnStart();
        VEffect.CreateAtPos(sd.main.GetAsString("vfx"), UnityEngine.Camera.main.transform.position);
        // The matching removal in OnEnd is what stops the blocking when the effect ends.
        SingletonCMN<GlobalEvent>.self.EVENT_SKILL_CAST_BEFORE += OnSkillCastBefore;
    }

    void OnSkillCastBefore(ref Vector3 pos, ref EqCmd.CMDUsableResult useable)
    {
        useable = EqCmd.CMDUsableResult.BLOCK;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_SKILL_CAST_BEFORE -= OnSkillCastBefore;
    }

}

/// <summary>
/// Each troop trained through equipment switches to the opposite faction with probability pb. The
/// hero unit is exempt. For example, pb 0.25 flips about one troop in four.
/// </summary>
[xc.ExportCSLua]
public class Effect_MUT_LOYALTY_PROBLEM : Effect
{
    public float pb;
    public override void OnStart()
    {
        base.OnStart();
        pb = sd.main.GetAsFloat("pb");
        SingletonCMN<GlobalEvent>.self.EVENT_TROOP_TRAINED_BY_EQ += OnTroopTrain;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_TROOP_TRAINED_BY_EQ -= OnTroopTrain;
    }

    void OnTroopTrain(STG_Unit unit,EqCmd cmd)
    {
        if(unit == STG.self.hero_unit)
        {
            return;
        }
        if(UnityEngine.Random.value < pb)
        {
            unit.ChangeFraction(ConstData.ReverseFraction(unit.fraction),null);
        }
    }
}

/// <summary>
/// Counts player units that die while having a cmd. After the count exceeds max, each further such
/// death deals reduce damage to the player base. With max 5, the sixth death and every later one
/// count, since counter is never reset.
/// </summary>
[xc.ExportCSLua]
public class Effect_MUT_DEATH_PANALTY : Effect
{
    public int max;
    public int reduce;
    int counter;
    public override void OnStart()
    {
        base.OnStart();
        max = sd.main.GetAsInt("max");
        reduce = sd.main.GetAsInt("reduce");
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_KILLED += OnUnitDie;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_KILLED -= OnUnitDie;
    }

    void OnUnitDie(STG_Unit attacker,STG_Unit unit)
    {
        if(unit.fraction != Fraction.PLAYER)
        {
            return;
        }
        if(unit.cmd == null)
        {
            return;
        }
        counter++;

        if (counter > max)
        {
            STG.self.OnCoreUnitDam(STG.level_data.player_base, reduce);
        }
    }


}
/// <summary>
/// Every lost-node event deals reduce damage to the player base, whichever node was lost.
/// </summary>
[xc.ExportCSLua]
public class Effect_MUT_WEAK_RES_TOWER : Effect
{
    public int reduce;
    public override void OnStart()
    {
        base.OnStart();
        reduce = sd.main.GetAsInt("reduce");
        SingletonCMN<GlobalEvent>.self.EVENT_NODE_LOST += OnNodeLose;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_NODE_LOST -= OnNodeLose;
    }
    void OnNodeLose(MapNode node)
    {
        STG.self.OnCoreUnitDam(STG.level_data.player_base, reduce);
    }
}
