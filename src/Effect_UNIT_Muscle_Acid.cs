/*
 * Each time the target attacks, it damages itself by value times its current max HP. For example,
 * value 0.05 costs 5% of max HP per attack.
 */
using UnityEngine;

[xc.ExportCSLua]
public class Effect_UNIT_Muscle_Acid : UnitEffect
{
    private float value;
    public override void OnStart()
    {
        base.OnStart();
        value = (sd.main.GetAsFloat("value"));
        target.EVENT_ATTACK += OnUnitAttack;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_ATTACK -= OnUnitAttack;
    }

    public void OnUnitAttack()
    {
        target.OnDam(target.unit_data.max_hp.value * value, false,  null,  null);
    }
}
