/*
 * Raises attack by value for every full 20 HP the unit has lost, recomputed on each update.
 */
using UnityEngine;

public class Effect_UNIT_REVENGE : UnitEffect
{
    private float bonus_per_20_lost_hp;
    SuperMod<float> mod1;

    public override void OnStart()
    {
        base.OnStart();
        bonus_per_20_lost_hp = sd.main.GetAsFloat("value");
        mod1 = target.unit_data.atk.CreateMod(ModAction.ADD, 0, mods);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // For example, 45 lost HP gives floor(2.25) = 2 steps, so a value of 3 adds 6 attack.
        mod1.mod_value = Mathf.Floor(target.reduced_hp / 20) * bonus_per_20_lost_hp;
        mod1.cv.dirty = true;
    }

}
