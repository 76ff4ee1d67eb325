/*
 * Marks a target area and waits delay seconds of game time before continuing the chain. Subclasses
 * create the marker and the optional visual effect. Update counts down and flickers the marker
 * once. End removes both and calls the next action.
 */
using System;
using UnityEngine;

/// <summary>
/// MARK: a target position is mot for its effect but marking it
/// </summary>
public class WeaponActionMARK:WeaponAction
{
    public float delay;
    public float timer;
    public string vfx;
    protected VEffect veffect;
    protected AttackMarker marker;
    protected const float FILKER_TIME = .5f;
    bool is_filker;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        use_update = true;
        delay = parseObj.GetAsFloat("delay", 0);
        vfx = parseObj.GetAsString("vfx","");
    }
    public override void Call()
    {
        base.Call();
        timer = delay;
    }

    public override void Update()
    {
        base.Update();
        timer -= STG.game_delta_time;
        // The flicker starts once the timer drops below 0.5. With delay 2 that is about 1.5
        // seconds in, and any delay under 0.5 flickers on the first update.
        if (!is_filker && timer < FILKER_TIME)
        {
            is_filker = true;
            marker?.Fliker();
        }
        if (timer < 0)
        {
            End();
        }
    }

    public override void End()
    {
        base.End();
        veffect?.End();
        if (marker != null)
        {
            UnityEngine.Object.Destroy(marker.gameObject);
        }
        sd.Next(this,attacker, target,from_pos,tar_pos,base_damage);
    }
}
