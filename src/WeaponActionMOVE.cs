/*
 * Sends the attacker toward tar_pos, jittered by up to rd, and sets its guard position to the same
 * spot.
 */
using System;
using UnityEngine;
using UnityEngine.Video;

public class WeaponActionMOVE : WeaponAction
{
	float rd;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
		rd = parseObj.GetAsFloat("rd", 0);
    }
    public override void Call()
    {
        base.Call();

        Vector3 pos = tar_pos + (Vector3)UnityEngine.Random.insideUnitCircle * rd;
        attacker.unit_ai.guard_pos = pos;
        attacker.move?.MoveTo(pos);

    }
}
