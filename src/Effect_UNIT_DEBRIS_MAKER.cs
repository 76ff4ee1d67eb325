/*
 * Every tick seconds spawns one of three machine corpses within 3 units of the target, showing
 * progress toward the next one on the special bar.
 */
using UnityEngine;

//STATION残骸制造机
public class Effect_UNIT_DEBRIS_MAKER : UnitEffect
{
    private float timer;
    private float tick;

    public override void OnStart()
    {
        base.OnStart();
        tick = sd.main.GetAsFloat("tick", 0);
        timer = 0;
        target.sp_value_max = tick;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        timer += STG.game_delta_time;
        if (timer >= tick)
        {
            // Subtracting keeps the overshoot, so the spawn rhythm does not drift with frame
            // length.
            timer -= tick;
            STG.self.CreateUnitFromSD("CORPSE_Machine" + Random.Range(1, 4).ToString(), target.transform.position + (Vector3)Random.insideUnitCircle * 3, Fraction.CORPSE_P);
        }
        target.sp_value = timer;
    }
}
