/*
 * Attaches a zero-valued ADD attack mod to the target on start, and records a 0.5 factor and the
 * target's attack plus weapon damage. OnUpdate runs only the base behaviour.
 */
using UnityEngine;

/*
	effect "UNIT_NearBaseBuff"
	end

 */
public class Effect_UNIT_NearBaseBuff : UnitEffect {
    float dmg_up;
    float base_dmg;
    SuperMod<float> mod;
    public override void OnStart()
    {
        base.OnStart();
        dmg_up = 0.5f;
        base_dmg = target.unit_data.atk.value + target.wp_data.damage.value;
        mod = target.unit_data.atk.CreateMod(ModAction.ADD, 0, mods);
    }


    public override void OnUpdate()
    {
        base.OnUpdate();
    }
}
