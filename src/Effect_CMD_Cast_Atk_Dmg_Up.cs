/*
 * Grows weapon damage for every unit of this command each time it casts a skill or one of its
 * units attacks. Both events add up to a running total and push it to one ADD damage mod per unit,
 * kept in a dictionary. With up 1, three casts and two attacks give +5 damage. The total never
 * resets during the effect's life.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * effect "CMD_Cast_Atk_Dmg_Up"
 *      up  1
 * end
 * 
 */
public class Effect_CMD_Cast_Atk_Dmg_Up : CmdEffect {
    /// <summary>
    /// Holds one damage mod per living unit of this command, so repeat calls update the existing
    /// mod instead of stacking new ones.
    /// </summary>
    private Dictionary<STG_Unit, SuperMod<float>> dic_unit_mod = new Dictionary<STG_Unit, SuperMod<float>>();

    private float cur_up_value;
    private float up;

    public override void OnStart()
    {
        base.OnStart();
        up = sd.main.GetAsFloat("up");

        cur_up_value = 0;
        // The call at zero attaches mods to units that already exist at start.
        DoDamUp();

        cmd.EVENT_SKILL_CAST += OnSkillCast;
        cmd.EVENT_UNIT_ATTACK += OnUnitAttack;
    }

    public override void OnEnd()
    {
        base.OnEnd();

        cmd.EVENT_SKILL_CAST -= OnSkillCast;
        cmd.EVENT_UNIT_ATTACK -= OnUnitAttack;
    }

    private void OnSkillCast(Vector2 wpos)
    {
        cur_up_value += up;
        DoDamUp();
    }

    private void OnUnitAttack(STG_Unit u)
    {
        cur_up_value += up;
        DoDamUp();
    }

    /// <summary>
    /// Units created after the last cast or attack receive their mod only on the next trigger.
    /// </summary>
    private void DoDamUp()
    {
        if (STG.self == null)
            return;
        foreach( STG_Unit u in STG.self.unit_manager.all.Keys)
        {
            if(u.cmd == cmd)
            {
                if(!dic_unit_mod.ContainsKey(u))
                {
                    // Dead units get no mod, and the die handler removes the entry so that a dead
                    // unit is never updated again.
                    if (!u.dead)
                    {
                        dic_unit_mod.Add(u, u.wp_data.damage.CreateMod(ModAction.ADD, cur_up_value, mods));
                        u.EVENT_Die += (STG_Unit dead) =>
                        {
                            dic_unit_mod.Remove(dead);
                        };
                    }
                }
                else
                {
                    dic_unit_mod[u].SetValue(cur_up_value);
                }
            }
        }
    }

   
}
