/*
 * Makes the target unit a halo source. About once per game second it gathers units of a chosen
 * side, either within a radius or across the whole side, filters them by the configured rules, and
 * applies the "buff" effect to each with the target as source. Settings come from the effect's
 * data; the linked command can override the radius, the building flag and the side. The applied
 * buff must derive from Effect_UNIT_Buff_Client, which records each caster feeding it and that
 * caster's radius.
 */
using System.Collections.Generic;
using UnityEngine;

public class Effect_UNIT_Halo_Caster : UnitEffect
{
    string buff_fraction;
    bool buff_bd;
    float buff_radius;
    bool no_self;
    float no_battle_time_req;
    bool no_full_hp;
    bool neutral;
    bool adjust_size;
    public override void OnStart()
    {
        base.OnStart();

        // Defaults are radius 7 and neutral units included, with every other rule off. A radius of
        // -1 later means all units of the side.
        buff_radius = sd.main.GetAsFloat("radius", 7);
        buff_bd = sd.main.GetAsBool("bd", false);
        buff_fraction = sd.main.GetAsString("fraction", "");
        no_self = sd.main.GetAsBool("no_self", false);
        no_battle_time_req = sd.main.GetAsFloat("no_battle_time_req", 0);
        no_full_hp = sd.main.GetAsBool("no_full_hp", false);
        adjust_size = sd.main.GetAsBool("adjust_vfx_size", false);
        neutral = sd.main.GetAsBool("neutral", true);
        // Linked command values replace data values only for the keys the command defines.
        if (link_cmd != null)
        {
            if (link_cmd.HasValue("buff_radius"))
            {
                buff_radius = link_cmd.Get<float>("buff_radius").value;
            }
            if(link_cmd.HasValue("buff_bd"))
            {
                buff_bd = link_cmd.Get<bool>("buff_bd").value;
            }
            if(link_cmd.HasValue("buff_fraction"))
            {
                buff_fraction = link_cmd.Get<string>("buff_fraction").value;
            }
        }
    }
    public override void Update(float delta)
    {
        base.Update(delta);
        // Runs every frame, resizing the visual to the radius when enabled and when the renderer
        // is a unit visual effect.
        if(buff_radius > 0 && adjust_size && er is EffectRender_UnitVEffect)
        {
            (er as EffectRender_UnitVEffect).res.AdjustSize(buff_radius);
        }
    }
    protected List<STG_Unit> temp_units = new List<STG_Unit>(20);
    /// <summary>
    /// Starting at 1 makes the first update with positive time cast at once rather than after a
    /// second.
    /// </summary>
    float timer = 1;
    public override void OnUpdate()
    {
        base.OnUpdate();
        timer += STG.game_delta_time;
        if (timer > 1)
        {
            CastEffect();
            timer -= 1;
        }
    }

    public virtual void CastEffect()
    {
        if (!sd.main.Has("buff"))
        {
            Debug.LogError("Effect has no 'buff' parameter: " + sd.name);
            return;
        }
        var layer = ConstData.GetLayerMask(target.fraction);
        var fr = target.fraction;
        // An empty or unrecognised side name keeps the target's own side; the three names switch
        // to that side or to both.
        if (buff_fraction != "")
        {
            if (buff_fraction == "PLAYER")
            {
                layer = ConstData.GetLayerMask(Fraction.PLAYER);
                fr = Fraction.PLAYER;
            }
            else if (buff_fraction == "MONSTER")
            {
                layer = ConstData.GetLayerMask(Fraction.MONSTER);
                fr = Fraction.MONSTER;
            }
            else if (buff_fraction == "BOTH")
            {
                layer = ConstData.GetLayerMask(Fraction.BOTH);
                fr = Fraction.BOTH;
            }
        }

        // Radius -1 replaces temp_units with the unit manager's result for the side instead of
        // filling the reused list.
        if (buff_radius != -1)
        {
            ConstData.GetNearUnitsNoAlloc(temp_units, target.transform.position, buff_radius, fr);
        }
        else
        {
            temp_units = STG.self.unit_manager.GetUnitWith(new UnitSelector()
            {
                fr = fr
            });
        }
        var buff = sd.main.GetAsString("buff", "");
        foreach (var u in temp_units)
        {
            if (no_self)
            {
                if (u == target)
                {
                    continue;
                }
            }
            // Filters apply in this order: the target itself when excluded, buildings unless
            // allowed, units not out of battle longer than required, units full on hp, shield and
            // energy, neutral units when excluded, and guards in every case.
            if (!buff_bd && u.sd.unit_type == UNIT_TYPE.BD)
            {
                continue;
            }
            if (no_battle_time_req > 0)
            {
                if (u.non_battle_timer <= no_battle_time_req)
                {
                    continue;
                }
            }
            if (no_full_hp)
            {
                if (u.cur_hp_percent == 1 && u.cur_shd_percent == 1 && u.cur_eng_percent == 1)
                {
                    continue;
                }
            }
            if (!neutral && u.neutral)
            {
                continue;
            }
            if(u.sd.unit_type == UNIT_TYPE.GUARD)
            {
                continue;
            }
            if (SD_Effect.Has(buff))
            {
                // Applied with the target as source and the linked command; the result is checked
                // below whether or not the unit already had the buff.
                var eff = u.effect_host.AddUnitEffect_NEW(SD_Effect.dic[buff], target, 1, 3, false, link_cmd);
                if (eff is Effect_UNIT_Buff_Client)
                {
                    var buff_eff = eff as Effect_UNIT_Buff_Client;
                    // The check keeps each caster in the list only once, even though casting
                    // repeats every second.
                    if (!buff_eff.source_units.Contains(target))
                    {
                        buff_eff.source_units.Add(target);
                    }

                    // Stores this caster's radius, so with several casters the last one to cast
                    // sets it.
                    buff_eff.distance = buff_radius;
                }
                else
                {
                    Debug.LogError("Effect_UNIT_Halo_Caster can only hanlde effect base on Effect_UNIT_Buff_Client");
                }
            }
        }
    }
}
