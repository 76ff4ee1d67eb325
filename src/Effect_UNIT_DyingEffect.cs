/*
 * Boosts a unit's attack while it is below half HP. A zero-valued ADD attack mod is created on
 * start. Each frame it is set to 30 percent of the attack plus weapon damage recorded at start, or
 * back to 0.
 */
using UnityEngine;

/*
	effect "UNIT_DyingEffect"

	end
 */
public class Effect_UNIT_DyingEffect : UnitEffect {
    SuperMod<float> mod;
    float dmg_up = 0.3f;

    public override void OnStart()
    {
        base.OnStart();
        mod = target.unit_data.atk.CreateMod(ModAction.ADD, 0f, mods);
        // base_dmg is a snapshot: attack 10 plus weapon damage 20 gives 30, so the boost is 9.
        base_dmg = target.unit_data.atk.value + target.wp_data.damage.value;
    }

    float base_dmg;
    public override void OnUpdate()
    {
        base.OnUpdate();

        if (target.cur_hp_percent < 0.5)
        {
            mod.mod_value = dmg_up * base_dmg;
            // mod_value is written directly here, so the dirty flag is set to mark the value for
            // recomputation.
            mod.cv.dirty = true;
        }
        else
        {
            mod.mod_value = 0;
            mod.cv.dirty = true;
        }
    }
}
