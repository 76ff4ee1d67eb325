/*
 * Dashes the attacker DISTANCE units toward tar_pos through its move component. Units of the
 * target fraction hit within ATK_RADIUS are passed to OnHit, which plays the vfx and continues the
 * chain at each unit's body centre.
 */
using UnityEngine;
using UnityEngine.Video;

public class WeaponActionRUSH: WeaponAction
{
	float ATK_RADIUS = 1;
	float SPEED = 1;
	float DISTANCE = 1;
	string VFX;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
		ATK_RADIUS = parseObj.GetAsFloat("atk_radius",0);
		SPEED = parseObj.GetAsFloat("speed",0);
		DISTANCE = parseObj.GetAsFloat("distance",0);
		VFX = parseObj.GetAsString("vfx");
    }
    public override void Call()
    {
        if (attacker != null)
        {
			Fraction atkFraction = attacker.fraction;
        }
        // Without an attacker there is nothing to move.
        if (attacker == null)
        {
            return;
        }

        Fraction tarFraction = ConstData.GetTargetFraction(attacker.fraction, sd.target);
        if (wp_data != null)
        {
            tarFraction = wp_data.target_fraction_final;
        }
		Unit_Move move = attacker.move;
		// If tar_pos equals the attacker's position, the direction is zero and the dash has no
		// displacement.
		Vector3 dir = (tar_pos - attacker.transform.position).normalized;
		Vector3 pos = attacker.transform.position + dir *DISTANCE;
		UnityEngine.AI.NavMeshHit hit;
		// The end point is snapped to the navmesh within 20 units; with no navmesh point or no
		// move component, no rush happens.
		if(UnityEngine.AI.NavMesh.SamplePosition(pos,out hit,20,UnityEngine.AI.NavMesh.AllAreas) && move)
		{
			pos = hit.position;
			move.RushTo(pos, SPEED, tarFraction,ATK_RADIUS,OnHit);
		}
    }
	void OnHit(STG_Unit unit)
	{
		if(VFX != null && VFX != "")
		{
			VEffect.CreateAtUnit(VFX,unit);
		}
		sd.Next(this, attacker, unit, from_pos, unit.GetBodyCenter(), base_damage);
	}	
}
