/*
 * Regenerates the target unit until it takes any hit, since every hurt event marks the effect for
 * deletion.
 */
using UnityEngine;

public class Effect_UNIT_Core_Bd_Recover : Effect_UNIT_Buff_Client
{
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_Hurt += OnHurt;
    }
    public void OnHurt(STG_Unit u, STG_Unit u2, bool per)
    {
        tobedel = true;
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        // Only one pool refills per update, in the order hp, shield, energy. Hp and shield restore
        // 20% of their max per second and energy 10%. Example: max hp 500 over 0.1 seconds
        // restores 10.
        if (target.reduced_hp > 0)
        {
            target.reduced_hp -= 0.2f * target.unit_data.max_hp.value * STG.game_delta_time;
            target.reduced_hp = Mathf.Max(target.reduced_hp, 0);
            return;
        }
        if (target.reduced_shd > 0)
        {
            target.reduced_shd -= 0.2f * target.unit_data.max_shd.value * STG.game_delta_time;
            target.reduced_shd = Mathf.Max(target.reduced_shd, 0);
            return;
        }
        if (target.reduced_eng > 0)
        {
            target.reduced_eng -= 0.1f * target.unit_data.max_eng.value * STG.game_delta_time;
            target.reduced_eng = Mathf.Max(target.reduced_eng, 0);
        }
    }
}
