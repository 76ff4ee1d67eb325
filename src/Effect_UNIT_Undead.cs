/*
 * Any hit that would push the target's damage taken past its max HP is cancelled entirely. For
 * example, a unit at 90 taken of 100 ignores a hit of 15.
 */
using UnityEngine;

public class Effect_UNIT_Undead : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_HURT_BEFORE += OnUnitHurt;
    }

    public override void OnEnd()
    {
        target.EVENT_HURT_BEFORE -= OnUnitHurt;
        base.OnEnd();
    }

    public void OnUnitHurt(ref STG_Unit arg0, ref STG_Unit u, ref float damage)
    {
        if (u.reduced_hp + damage > u.unit_data.max_hp.value)
        {
            damage = 0;
        }
    }
}
