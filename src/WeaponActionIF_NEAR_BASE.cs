/*
 * Continues the chain from the attacker's body centre only when the attacker is within range of
 * the player base; the default range is 5.
 */
using UnityEngine;
using UnityEngine.Video;

public class WeaponActionIF_NEAR_BASE : WeaponAction
{
	float range;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
		range = parseObj.GetAsFloat("range", 5);
    }

    public override void Call()
    {
        base.Call();

        if(attacker != null)
        {
			// Uses a strict less-than, so a distance equal to range does not continue.
			if(Vector2.Distance(attacker.transform.position, STG.self.player_base_pos) < range)
			{
                sd.Next(this, attacker, 
                    target, attacker.GetBodyCenter(), tar_pos, base_damage);
            }
        }
    }
}
