/*
 * Applies the effect named by the "effect" data key to each live unit the owning command attacks.
 * The key is looked up again on every attack.
 */
using UnityEngine;

public class Effect_ADD_WP_EFFECT : CmdEffect
{
    public override void OnStart()
    {
        base.OnStart();

        cmd.EVENT_UNIT_ATTACK += OnUnitAttack;
    }

    public void OnUnitAttack(STG_Unit target)
    {
        if (target.dead) return;
        var effect = sd.main.GetAsString("effect");
        var sd_effect = SD_Effect.dic[effect];

        STG.self.AddUnitEffect(sd_effect, target, null, 1f);
    }

}
