using UnityEngine;

/// <summary>
/// Scales the hero's attack and max HP with the current hero level.
/// </summary>
public class Effect_HeroVeteran : UnitEffect
{
    private SuperMod<float> mod1, mod2;
    public override void OnStart()
    {
        base.OnStart();
        var cur_level = STG.self.hero_level_manager.hero_level;
        mod1 = target.unit_data.atk.CreateMod(ModAction.ADD, 2 * cur_level, mods);
        mod2 = target.unit_data.max_hp.CreateMod(ModAction.MUL, 0.1f * cur_level, mods);
    }
    public override void Refresh()
    {
        base.Refresh();
        var cur_level = STG.self.hero_level_manager.hero_level;
        // Refresh sets attack to 2 per level, matching the 2 per level set at start; at level 5
        // start gives 10 and refresh gives 10.
        mod1.mod_value = 2 * cur_level;
        mod1.cv.dirty = true;
        mod2.mod_value = 0.1f * cur_level;
        mod2.cv.dirty = true;
    }

}
