/*
 * Moves the target to near tar_pos. Buildings are snapped to a nearby buildable grid slot and
 * re-registered. Movable units are warped with jitter, get a new guard position and have their AI
 * interrupted. Effects play at the old and new spots, and the chain continues when no_stop is set,
 * even without a target.
 */
using System;
using UnityEngine;
using UnityEngine.Video;

public class WeaponActionTELEPORT : WeaponAction
{

	float rd_offset;
	bool no_stop;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
		// rd_offset defaults to 1 and no_stop defaults to true.
		rd_offset = parseObj.GetAsFloat("rd_offset",1);
		no_stop = parseObj.GetAsBool("no_stop",true);

    }

    public override void Call()
    {
        base.Call();
		if(target == null || target.dead)
		{
			if(no_stop)
			{
				sd.Next(this, attacker, target, from_pos, tar_pos, base_damage);
			}
			return;
		}
        VEffect.CreateAtPos("H_CHRNO_FIGHTER_TP_EFFECT", target.transform.position);

        // Units without a move component are placed directly. A non-building unit without one
        // skips WarpTo below.
        if (target.move == null)
        {
            target.transform.position = tar_pos + (Vector3)UnityEngine.Random.insideUnitCircle * rd_offset;
        }
		if (target.sd.bd_size > 0){
			// Uses a nearby buildable slot for the building's size, or the raw grid cell when none
			// is found.
			Inctor2?	p = ConstData.GetNearbyBuildableSlot(target.sd.bd_size, STG.toGrid(tar_pos), false);
			Inctor2 grid = p.HasValue ? p.Value : STG.toGrid(tar_pos);

            // Unregistering before the move and re-registering after keeps the registry in step
            // with the new bd_pos.
            STG.self.unit_manager.UnRegBD(target);
			target.transform.position = STG.toWP (grid);
			target.bd_pos = grid;
            STG.self.unit_manager.RegBD(target);
		}
		else if (target.move != null){
            target.move.WarpTo(tar_pos + (Vector3)UnityEngine.Random.insideUnitCircle * rd_offset);
            // The guard position is set to the new spot and the current AI task is interrupted.
            target.unit_ai.guard_pos = target.transform.position;
			target.unit_ai.Interupt();
		}
        VEffect.CreateAtPos("H_CHRNO_FIGHTER_TP_EFFECT", target.transform.position);

		if(no_stop)
		{
			sd.Next(this, attacker, target, from_pos, tar_pos, base_damage);
		}
    }
}
