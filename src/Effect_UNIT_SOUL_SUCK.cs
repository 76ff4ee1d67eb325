/*
 * Gives the target extra weapon triggers equal to its layer, capped at 3, and heals it each time
 * the mods are rebuilt. The sp bar is set to track the remaining duration.
 */
using UnityEngine;
public class Effect_UNIT_SOUL_SUCK : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        AddMods();
        target.sp_value_max = time_left;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        target.sp_value = time_left;
    }


    void AddMods()
    {
        if (target == null || target.dead) return;

        int i = Mathf.Min(this.layer, 3);
        target.wp_data.mul_trigger.CreateMod(ModAction.ADD, i, mods);

        // reduced_hp counts damage taken, so this heals 15 percent of max HP at start and on every
        // layer change. The result is clamped at 0.
        target.reduced_hp -= target.unit_data.max_hp.value * 0.15f;
        if(target.reduced_hp < 0) target.reduced_hp = 0;
    }

    public override void OnLayerChange()
    {
        base.OnLayerChange();
        ClearMODS();
        AddMods();
    }

}
