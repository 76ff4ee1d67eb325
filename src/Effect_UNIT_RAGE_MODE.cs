/*
 * Speeds up the target with a MUL mod on move speed (default 0.25) and an ADD on the attack speed
 * multiplier (default 0.5), both kept in mods.
 */
using UnityEngine;

public class Effect_UNIT_RAGE_MODE : UnitEffect
{
    float move_speed;
    float atk_speed;

    public override void OnStart()
    {
        base.OnStart();
        move_speed = sd.main.GetAsFloat("move_speed", 0.25f);
        atk_speed = sd.main.GetAsFloat("atk_speed", 0.5f);

        target.unit_data.move_speed.CreateMod(ModAction.MUL, this.move_speed, this.mods);

        target.unit_data.atk_speed_mul.CreateMod(ModAction.ADD, atk_speed, this.mods);
    }
}
