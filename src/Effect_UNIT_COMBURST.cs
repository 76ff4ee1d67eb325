/*
 * Before each hit on the target, rolls burst_rate (default 0.5). On success it adds a BURNING
 * effect to the target, credited to the attacker, with burst_level and 5 as arguments.
 */
using UnityEngine;

public class Effect_UNIT_COMBURST : UnitEffect
{
    float burst_rate;
    int burst_level;
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_HURT_BEFORE += OnHurt;
        burst_rate = sd.main.GetAsFloat("burst_rate", 0.5f);
        burst_level = sd.main.GetAsInt("burst_level", 1);
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_HURT_BEFORE -= OnHurt;
    }
    void OnHurt(ref STG_Unit arg0, ref STG_Unit attacker, ref float damage)
    {
        // Random.value lies in 0..1, so a rate of 0.5 succeeds about half the time.
        if(Random.value < burst_rate)
        {
            target.effect_host.AddUnitEffect_NEW(SDBase<SD_Effect>.dic["BURNING"], attacker, burst_level, 5, false);
        }
    }
}
