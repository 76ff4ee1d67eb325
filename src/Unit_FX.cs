/*
 * Plays shield visuals for a unit when it is hit, and keeps a list of the unit's sprite renderers
 * so components can be added to them at runtime. OnGameUpdate latches that the unit has had a
 * shield and, once the unit's visual exists, collects its SpriteRenderers a single time. OnHit,
 * subscribed in Init, chooses between a throttled shield-hit effect and a one-off shield-break
 * effect, picked by faction.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Unit_FX : UnitAddon
{
    public List<SpriteRenderer> srs;
    bool has_shd;
    bool inited;
    /// <summary>
    /// Time of the last shield-hit effect; PlayShdEffect allows at most one every 0.5 seconds.
    /// </summary>
    float last_shd_played_time;

    public override void Init(STG_Unit unit_)
    {
        base.Init(unit_);
        unit.EVENT_Hurt += OnHit;


    }


    public override void OnGameUpdate()
    {
        base.OnGameUpdate();
        if (unit.cur_shd > 0)
        {
            has_shd = true;
        }
        if (unit.ani != null)
        {
            if (!inited)
            {
                inited = true;
                srs = new List<SpriteRenderer>();
                srs.AddRange(unit.ani.GetComponentsInChildren<SpriteRenderer>(true));
            }
        }

    }

    void OnHit(STG_Unit victim, STG_Unit attacker, bool peristenct)
    {
        // Persistent damage plays no shield visuals.
        if (peristenct)
        {
            return;
        }
        if (unit.cur_shd > 0)
        {
            if (unit.fraction == Fraction.PLAYER)
            {
                PlayShdEffect("U_BUFF_SHIELD_PLAYER_HIT");
            }
            else
            {
                PlayShdEffect("U_BUFF_SHIELD_ENEMY_HIT");
            }
        }
        else
        {
            // The break plays only if a shield was seen earlier. has_shd is then cleared, so it
            // plays once until OnGameUpdate sees shield again.
            if (has_shd)
            {
                if (unit.fraction == Fraction.PLAYER)
                {
                    VEffect.CreateAtUnit("U_BUFF_SHIELD_PLAYER_BREAK", unit);
                }
                else
                {
                    VEffect.CreateAtUnit("U_BUFF_SHIELD_ENEMY_BREAK", unit);
                }
                has_shd = false;
            }
        }
    }

    public void PlayShdEffect(string name)
    {
        if (Time.time > last_shd_played_time + 0.5f)
        {
            last_shd_played_time = Time.time;
            VEffect.CreateAtUnit(name, unit);
        }
    }

    public void AddSREffect(string name)
    {
        // The name must resolve through Type.GetType; the component is then added to every
        // collected renderer's object.
        var type = Type.GetType(name);
        if(type == null)
        {
            Debug.LogError("cant find type: " + name);
            return;
        }
        foreach(var sr in srs)
        {
            sr.gameObject.AddComponent(type);
        }
    }

}
