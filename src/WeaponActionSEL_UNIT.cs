/*
 * Plays an optional vfx at tar_pos, then continues the chain for every registered unit as both
 * attacker and target, from its body centre toward the shared tar_pos. With no_stop and no units,
 * one call runs with no units.
 */
using UnityEngine;
using UnityEngine.Video;

public class WeaponActionSEL_UNIT: WeaponAction
{
    public bool no_stop=false;
	public string vfx;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        no_stop = parseObj.GetAsBool("no_stop");
		vfx = parseObj.GetAsString("vfx","");
    }

    public override void Call()
    {
        base.Call();
        bool stop = false;
		if(!string.IsNullOrEmpty(vfx))
		{
			VEffect.CreateAtPos(vfx,tar_pos);
		}
        // No dead or fraction filter is applied here.
        foreach (var u in STG.self.unit_manager.all.Keys)
        {
            stop = true;
            sd.Next(this, u,
                u, u.GetBodyCenter(), tar_pos, base_damage);
        }
        if (no_stop && !stop)
        {
            sd.Next(this, null,
                null, tar_pos, tar_pos, base_damage);
        }
    }
  
}
