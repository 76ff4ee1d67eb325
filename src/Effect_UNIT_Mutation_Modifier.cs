/*
 * Effect_UNIT_Crazy makes the target's weapon aim at both factions and raises its attack speed.
 * Effect_UNIT_Attack_Range_Up raises attack range and sense range in proportion to the effect's
 * layer count and updates both modifiers in place when layers change.
 */
using UnityEngine;

[xc.ExportCSLua]
public class Effect_UNIT_Crazy : UnitEffect
{
    private float speed_up;
    public override void OnStart()
    {
        base.OnStart();
        speed_up = (sd.main.GetAsFloat("speed_up"));
        target.wp_data.target_fraction.CreateMod(ModAction.SET, Fraction.BOTH,mods);
        target.unit_data.atk_speed_mul.CreateMod(ModAction.ADD, speed_up ,this.mods);
        // Target fraction is recomputed after the SET modifier is added, and again after
        // base.OnEnd, so the weapon's targeting follows the current modifiers.
        target.wp_data.UpdateTargetFraction();
    }
    public override void OnEnd()
    {
        base.OnEnd();
        target.wp_data.UpdateTargetFraction();
    }
}

[xc.ExportCSLua]
public class Effect_UNIT_Attack_Range_Up : UnitEffect
{
    private float layer_value;
    private SuperMod<float> mod_attack_range;
    private SuperMod<float> mod_sense_range;
    public override void OnStart()
    {
        base.OnStart();
        layer_value = (sd.main.GetAsFloat("layer_value"));
        // The bonus is layer_value × layer: layer_value 0.5 at 3 layers adds 1.5 to each range.
        // The modifiers are kept so OnLayerChange can call SetValue on them.
        mod_attack_range = target.wp_data.attack_range.CreateMod(ModAction.ADD, layer_value * this.layer, mods);
        mod_sense_range = target.wp_data.sense_range.CreateMod(ModAction.ADD, layer_value * this.layer, mods);
    }
    public override void OnLayerChange()
    {
        base.OnLayerChange();
        mod_attack_range.SetValue(layer_value * this.layer);
        mod_sense_range.SetValue(layer_value * this.layer);
    }
}
