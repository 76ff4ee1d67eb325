/*
 * Continues the chain at the hero's position, but only when a hero exists and is alive.
 */
using UnityEngine;
using UnityEngine.Video;

public class WeaponActionSEL_HERO: WeaponAction
{

    public override void Call()
    {
        base.Call();

		STG_Unit u = STG.self.hero_unit;
		if(u != null && !u.dead)
		{
			sd.Next(this, attacker, u, from_pos, u.transform.position, base_damage);
		}
    }
}
