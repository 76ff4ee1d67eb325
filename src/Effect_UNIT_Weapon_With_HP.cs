/*
 * Kills the target and fires the summon weapon at its body, scaled by max HP: 400 HP and 10 main
 * damage give 40 damage over an area of size 2.
 */
using UnityEngine;

//血量换伤害
public class Effect_UNIT_Weapon_With_HP : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        target.Die();

        float damage = link_cmd.weapon_main.damage.value;
        damage *= target.unit_data.max_hp.value / 100;
        link_cmd.weapon_smn.damage.SetDefaultValue(damage);
        link_cmd.weapon_smn.aoe_size.SetDefaultValue(target.unit_data.max_hp.value / 200);
        link_cmd.weapon_smn.sd.TriggerAt(link_cmd.weapon_smn, target.GetBodyCenter(), 1f, null);
    }
}
