/*
 * Applies a -1 multiplicative move speed mod and -1 additive attack and general speed multiplier
 * mods, with no duration override.
 */
using UnityEngine;

public class Effect_UNIT_DAZZLE_AT_START : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();

        target.unit_data.move_speed.CreateMod(ModAction.MUL, -1f, mods);
        target.unit_data.atk_speed_mul.CreateMod(ModAction.ADD, -1f, mods);
        target.unit_data.general_speed_mul.CreateMod(ModAction.ADD, -1f, mods);
    }
}
