/*
 * Listens to the global command-effect event and acts only on events raised by its own command.
 * For those, it applies the unit effect named in unit_eff_name to the hit target when that name
 * exists.
 */
using UnityEngine;

public class Effect_CMD_SKILL_TARGET_CASTER : CmdEffect
{
    public string unit_eff_name;
    public float unit_eff_time = -1;

    public override void OnStart()
    {
        base.OnStart();
        SingletonCMN<GlobalEvent>.self.EVENT_CMD_EFFECT += OnWeaponEffect;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_CMD_EFFECT -= OnWeaponEffect;
    }

    public void OnWeaponEffect(EqCmd source, STG_Unit target, Effect parent_eff)
    {
        if (this.cmd != source) return;

        if (target != null && SD_Effect.Has(unit_eff_name, true))
        {
            var eff = SD_Effect.dic[unit_eff_name];
            // A unit_eff_time of -1 inherits the parent effect's remaining time; any other value
            // is used as it is.
            target.effect_host.AddUnitEffect_NEW(eff, null,1, (unit_eff_time == -1) ? parent_eff.time_left : unit_eff_time, false, this.cmd);
        }
    }

}
