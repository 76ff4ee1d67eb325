/*
 * Adds 400 to the unit's extra attract value and 0.25 to its hurt damage multiplier.
 */
using UnityEngine;

public class Effect_UNIT_FocusTarget : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        target.unit_data.extra_attract.CreateMod(ModAction.ADD,400,mods);
        target.unit_data.hurt_dam_mul.CreateMod(ModAction.ADD, 0.25f, mods);
    }
}
