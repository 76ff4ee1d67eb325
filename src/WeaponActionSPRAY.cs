/*
 * Takes a pooled spray resource by path and attaches a Spray component set with the weapon's
 * target fraction, a range and an angle. It launches the spray from from_pos at the target,
 * passing the attacker's reloader definition, act_cell + 1 and the delay.
 */
using UnityEngine;
using UnityEngine.Video;

public class WeaponActionSPRAY : WeaponAction
{
	string path;
	float delay;
	public override void Parse(ParsableObject parseObj)
	{
		base.Parse(parseObj);
		path = parseObj.ObjValueAsString();
		delay = parseObj.GetAsFloat ("delay", 0.3f);
	}
	public override void Call()
	{
		Spray_Res res = (Spray_Res)STG.self.pool.GetPoolItem(path);
		Spray spray = res.gameObject.AddComponent<Spray> ();
		spray.res = res;
		spray.action = this;
		spray.fraction = wp_data.target_fraction_final;

		float range = po.GetAsFloat ("range", 0);
		// A range of 0 or less falls back to the weapon's attack_range.
		if(range <= 0 && wp_data != null)
        {
			range = wp_data.attack_range.value;
        }
		// The angle defaults to 30.
		float angle = po.GetAsFloat ("angle", 30);

		spray.range = range;
		spray.angle = angle;
		
		spray.Launch (target, from_pos,attacker,attacker.unit_ai.reloader.sd,act_cell+1,delay);

	}

}
