/*
 * Pays metal to block hits on the target. Each hit costs damage divided by metal_scale, and an
 * affordable hit is cancelled.
 */
using UnityEngine;

public class Effect_UNIT_RES_SHIELD : UnitEffect
{
    public float metal_scale;

    public override void OnStart()
    {
        base.OnStart();
        metal_scale = sd.main.GetAsFloat("metal_scale");

        target.EVENT_HURT_BEFORE += OnUnitDam;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_HURT_BEFORE -= OnUnitDam;
    }

    protected void OnUnitDam(ref STG_Unit arg0, ref STG_Unit unit, ref float damage)
    {

        // With metal_scale 10, a 50 damage hit costs 5 metal. If the player can't pay, the full
        // damage goes through.
        float metal = damage / metal_scale;
        if (STG.self.CanAfford(metal,0,0))
        {
            damage = 0f;
            STG.self.metal -= metal;
        }
    }
}
