/*
 * Each time the target is about to deal damage, spends metal to add atk_add to the hit, but only
 * when the metal is affordable.
 */
using UnityEngine;

public class Effect_UNIT_RES_ATTACK : UnitEffect
{
    public float metal;
    public float eng;
    public float atk_add;

    public override void OnStart()
    {
        base.OnStart();
        metal = sd.main.GetAsFloat("metal");
        eng   = sd.main.GetAsFloat("eng");
        atk_add   = sd.main.GetAsFloat("atk_add");

        target.EVENT_CAUSE_DAMAGE_BEFORE += OnAttack;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_CAUSE_DAMAGE_BEFORE -= OnAttack;
    }

    public void OnAttack(ref STG_Unit victim, ref float damage)
    {
        // With metal 2 and atk_add 10, a hit of 30 becomes 40 and costs 2 metal. When the cost is
        // unaffordable, the hit stays unchanged.
        if(STG.self.CanAfford(metal, 0, 0)) {
                STG.self.metal -= metal;
                damage += atk_add;
            }
    }
}
