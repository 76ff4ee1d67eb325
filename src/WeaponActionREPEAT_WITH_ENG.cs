/*
 * Repeats the rest of the chain once per point of the command's energy cost. The repeats are
 * spaced by tick seconds of game time, and each target point is jittered within rd_range.
 */
using UnityEngine;

/// <summary>
/// Redo the entire chain
/// 重复整个链条
/// </summary>
public class WeaponActionREPEAT_WITH_ENG : WeaponAction
{
    float rd_range;
    float tick;

    int repeat;

    float timer;

    bool is_call;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        tick = parseObj.GetAsFloat("tick", .05f);
        rd_range = parseObj.GetAsFloat("rd_range", 0);
        use_update = true;
        is_call = false;
        timer = 0;
        repeat = 0;
    }
    public override void Call()
    {
        base.Call();
        is_call = true;
        // The energy cost is truncated, so a cost of 3.7 gives three repeats.
        repeat = (int)wp_data.cmd.cost_eng.value;
    }
    public override void Update()
    {
        if (is_call)
        {
            timer += STG.game_delta_time;
            if (timer > tick)
            {
                timer = 0;
                // End runs on the tick after the last repeat, and a zero cost ends on the first
                // tick.
                if(repeat<=0)
                {
                    this.End();
                    return;
                }
                repeat--;
                sd.Next(this, attacker, target, from_pos, tar_pos + (Vector3)Random.insideUnitCircle * rd_range, base_damage);
            }
        }
    }
}
