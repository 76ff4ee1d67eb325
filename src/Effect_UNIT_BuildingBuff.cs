/*
 * Cuts the damage a unit takes by adding a MUL mod of -0.75 to its hurt damage multiplier.
 * OnUpdate only runs the base behaviour.
 */
using UnityEngine;

/*
	effect "UNIT_BuildingBuff"
	end
 */
public class Effect_UNIT_BuildingBuff : UnitEffect {
    float damage_reduce;
    SuperMod<float> mod;
    public override void OnStart()
    {
        base.OnStart();
        damage_reduce = 0.75f;
        mod = target.unit_data.hurt_dam_mul.CreateMod(ModAction.MUL, -damage_reduce, mods);
    }


    public override void OnUpdate()
    {
        base.OnUpdate();

    }
}
