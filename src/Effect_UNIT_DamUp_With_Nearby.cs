/*
 * Boosts the source unit rather than the target. Weapon damage gets a MUL mod of 0.5, and attack
 * speed gets an ADD of 0.1, both kept in mods.
 */
using UnityEngine;

public class Effect_UNIT_DamUp_With_Nearby : Effect_UNIT_Buff_Client
{
    public override void OnStart()
    {
        base.OnStart();
        source.wp_data.damage.CreateMod(ModAction.MUL, 0.5f, this.mods);
        source.unit_data.atk_speed_mul.CreateMod(ModAction.ADD, 0.1f, this.mods);
    }

    public override void OnEnd()
    {
        base.OnEnd();
        Debug.Log("Effect_UNIT_DamUp_With_Nearby END");
    }
}
