/*
 * Kills the attacker through DieAlt by default, or through Die(true) when alt is false; the chain
 * does not continue.
 */
using UnityEngine;
using UnityEngine.Video;

public class WeaponActionSUICIDE : WeaponAction
{
    public override void Call()
    {
        base.Call();
		if(attacker != null)
        {
			if (po.GetAsBool("alt", true))
				attacker.DieAlt();
			else
				attacker.Die(true);

		}

    }
}
