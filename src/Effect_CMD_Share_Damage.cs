/*
 * Spreads damage taken by one of this command's units evenly across all of its registered units,
 * through a global damage event hooked for the level's duration.
 */
using UnityEngine;

/*
 * effect "CMD_Share_Damage"
 * end
 *
 */
public class Effect_CMD_Share_Damage : CmdEffect {
    public override void LevelStart()
    {
        base.LevelStart();
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_DAMAGE += OnUnitDamge;
    }

    public override void LevelEnd()
    {
        base.LevelEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_DAMAGE -= OnUnitDamge;
    }

    public void OnUnitDamge(ref STG_Unit attacker, ref STG_Unit vitim, ref float damage)
    {
        if (vitim.cmd != cmd) return;

        // The damage is divided by the registered unit count. The victim keeps one share through
        // the ref parameter, and every other unit adds a share to reduced_hp: 90 damage over 3
        // units is 30 each.
        float dam = damage / cmd.reg_units.Count;
        damage = dam;

        foreach (STG_Unit u in cmd.reg_units)
        {
            if(u != vitim)
            {
                u.reduced_hp += dam;
            }
        }
    }
}
