/*
 * Raises a unit's attack by 2 percent of its starting damage for each player troop, recomputed
 * every frame.
 */
using UnityEngine;

/*
	effect "UNIT_TroopNumEffect"

	end
 */
public class Effect_UNIT_TroopNumEffect : UnitEffect {
    SuperMod<float> mod;

    public override void OnStart()
    {
        base.OnStart();
        mod = target.unit_data.atk.CreateMod(ModAction.ADD, 0f, mods);
        // base_dmg is fixed at start as weapon damage plus attack.
        base_dmg = target.wp_data.damage.value + target.unit_data.atk.value;
    }
    float each_add = 0.02f;
    float base_dmg;
    public override void OnUpdate()
    {
        base.OnUpdate();

        // 10 troops with a base of 50 give +10 attack.
        mod.mod_value = STG.self.unit_manager.player_troops.Count * each_add * base_dmg;
        mod.cv.dirty = true;
    }
}
