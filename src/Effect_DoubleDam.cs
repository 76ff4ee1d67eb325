/*
 * Adds 1 to the unit's hurt damage multiplier and a -0.5 multiplicative mod to its move speed.
 */
using UnityEngine;

public class Effect_DoubleDam : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        target.unit_data.hurt_dam_mul.CreateMod(ModAction.ADD, 1, mods);
        target.unit_data.move_speed.CreateMod(ModAction.MUL, -0.5f, mods);
    }
}
