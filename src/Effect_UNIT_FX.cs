/*
 * Adds the sprite effect named by "sr_effect" to the unit's Unit_FX once, waiting across updates
 * until its srs is set.
 */
using UnityEngine;

public class Effect_UNIT_FX : UnitEffect
{
    Unit_FX unit_fx;
    public override void OnStart()
    {
        base.OnStart();
        unit_fx = target.GetComponent<Unit_FX>();
    }
    bool fx_added;
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (!fx_added && unit_fx.srs != null)
        {
            fx_added = true;
            var sr_effect = sd.main.GetAsString("sr_effect", "");
            unit_fx.AddSREffect(sr_effect);
        }
    }
}
