/*
 * Restores lost shield at rate times max shield per second, so rate 0.1 with 200 max shield
 * refills 20 per second, never past full.
 */
using UnityEngine;

//定义unit的护垫值恢复
public class Effect_UNIT_Shd_Recover : UnitEffect
{
    public float rate;

    public override void OnStart()
    {
        base.OnStart();
        rate = sd.main.GetAsFloat("rate", 0f);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (target != null && target.reduced_shd > 0)
        {
            target.reduced_shd -= rate * target.unit_data.max_shd.value * STG.game_delta_time;
            target.reduced_shd = Mathf.Max(target.reduced_shd, 0);
        }
    }
}
