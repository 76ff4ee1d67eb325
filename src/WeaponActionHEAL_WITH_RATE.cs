/*
 * Heals a living target by sd.dam plus heal_rate percent of its max HP.
 */
using UnityEngine;
using UnityEngine.Video;

public class WeaponActionHEAL_WITH_RATE : WeaponAction
{
	public override void Parse(ParsableObject parseObj)
	{
		base.Parse(parseObj);
	}
	public override void Call()
	{
		if(target == null || target.dead)
		{
			return;
		}
		float t = sd.po_main.GetAsFloat("heal_rate",0);
		if(wp_data != null)
		{
			// A nonzero weapon heal_rate overrides the definition's value.
			float a=wp_data.Get<float>("heal_rate").value;
			if(a!=0)
				t=a;
		}
		float heal=sd.dam+target.unit_data.max_hp.value*t*0.01f;

		STG.self.Heal (attacker, target, heal, sd);

	}

}
