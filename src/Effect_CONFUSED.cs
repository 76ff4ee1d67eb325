/*
 * Units with a reloader lose their battle target and get their weapon target fraction set to BOTH
 * while this effect lasts. On end the target is cleared again and fraction-change listeners are
 * notified again.
 */
using UnityEngine;

public class Effect_CONFUSED : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();

        //混乱时，仅炮台有目标阵营，且目标清除
        if (target.unit_ai.reloader != null)
        {
            target.unit_ai.battle_target = null;
            target.unit_ai.wp_data.target_fraction.CreateMod(ModAction.SET, Fraction.BOTH, mods);
            target.TARGET_FRACTION_CHANGE?.Invoke();
        }
    }

    public override void OnEnd()
    {
        base.OnEnd();

        //混乱时，仅炮台有目标阵营，且目标清除
        if (target.unit_ai.reloader != null)
        {
            target.unit_ai.battle_target = null;
            target.TARGET_FRACTION_CHANGE?.Invoke();
        }
    }
}
