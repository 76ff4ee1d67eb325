/*
 * Applies -1 mods to move speed (multiplicative) and to the attack and general speed multipliers
 * (additive). An optional "time" key overrides the remaining duration at start.
 */
using UnityEngine;

public class Effect_DAZZLE : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();

        if (sd.main.Has("time"))
        {
            time_left = sd.main.GetAsFloat("time");
        }
        target.unit_data.move_speed.CreateMod(ModAction.MUL, -1f, mods);
        target.unit_data.atk_speed_mul.CreateMod(ModAction.ADD, -1f, mods);
        target.unit_data.general_speed_mul.CreateMod(ModAction.ADD, -1f, mods);
    }
}
