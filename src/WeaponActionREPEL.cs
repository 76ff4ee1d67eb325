/*
 * Pushes the target along the from_pos-to-tar_pos direction for time seconds of game time, then
 * ends.
 */
using UnityEngine;

/// <summary>
/// 对中心进行击退
/// </summary>
public class WeaponActionREPEL : WeaponAction
{
    protected float force, time;
    float timer;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        use_update = true;
        force = parseObj.GetAsFloat("force", 1);
        time = parseObj.GetAsFloat("time", .1f);
    }
    public override void Call()
    {
        base.Call();
        timer = 0;
    }
    public override void Update()
    {
        base.Update();
        // A missing target ends the action on the next update.
        if (timer <= time && target != null)
        {
            if (target.move != null)
            {
                // Each frame moves the target force times the frame delta along the direction.
                // With force 1 and time 0.1 the total shift is about 0.1 units.
                target.move.Repel(target.transform.position + ((tar_pos - from_pos).normalized * force) * STG.game_delta_time);
            }
            timer += STG.game_delta_time;
        }else
        {
            this.End();
        }
    }
}
