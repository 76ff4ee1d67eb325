using System;
using RTSTools;
using UnityEngine;

// Token: 0x02000178 RID: 376
public class Effect_SW_AUTO_REVIVE_ITEM : CmdEffect
{
	// Token: 0x0600177A RID: 6010 RVA: 0x00012193 File Offset: 0x00010393
	public override void Activate()
	{
		// Subscribes to every unit death for as long as the effect is active; Deactivate must
		// remove the same handler or revivals continue after the effect ends.
		base.Activate();
		GlobalEvent.self.EVENT_UNIT_DIED += this.OnUnitDie;
	}

	// Token: 0x0600177B RID: 6011 RVA: 0x000121B1 File Offset: 0x000103B1
	public override void Deactivate()
	{
		base.Deactivate();
		GlobalEvent.self.EVENT_UNIT_DIED -= this.OnUnitDie;
	}

	// Token: 0x0600177C RID: 6012 RVA: 0x00094720 File Offset: 0x00092920
	public void OnUnitDie(STG_Unit unit)
	{
		if (!this.cmd.activated)
		{
			return;
		}
		// Heroes are never revived, whatever their fraction or type.
		if (unit.sd.main.GetAsInt("hero", 0) == 1)
		{
			return;
		}
		// Only the player's own troops are revived, and never the current hero unit.
		if (unit.fraction == Fraction.PLAYER && unit.sd.unit_type == UNIT_TYPE.TROOP && unit != STG.self.hero_unit)
		{
			VEffect_IconFloater.CreateVEffect_IconFloater(unit.GetBodyCenter(), IconDic.self.Get("system", "REVIVE"));
			// Respawn lands on a random point exactly 2 units from the base centre, since the
			// circle sample is normalized.
			Vector3 spawn_pos = STG.level_data.player_base.GetBodyCenter() + UnityEngine.Random.insideUnitCircle.normalized * 2f;
			STG_Unit revived = null;
			// A unit created from a command is recreated the same way: as the main unit or as the
			// summon, picked by matching its data against the command's.
			if (unit.cmd != null)
			{
				if (unit.cmd.unit_main != null && unit.sd == unit.cmd.unit_main.sd)
				{
					revived = STG_Unit.CreateUnitWithCMD(unit.cmd, Fraction.PLAYER, (Vector2)spawn_pos);
				}
				else if (unit.cmd.unit_smn != null && unit.sd == unit.cmd.unit_smn.sd)
				{
					revived = STG_Unit.CreateUnitAsSMN(unit.cmd, Fraction.PLAYER, (Vector2)spawn_pos);
				}
			}
			else
			{
				revived = STG_Unit.CreateUnit(unit.sd, Fraction.PLAYER, (Vector2)spawn_pos);
			}
			if (revived != null)
			{
				// A revived drone keeps the drone target of the unit that died.
				if (revived.move is IDrone)
				{
					(revived.move as IDrone).SetDroneTarget((unit.move as IDrone).GetDroneTarget());
				}
				revived.SetAsStationed(0f);
			}
			// The return effect is shown only when a unit was revived; revived stays null, for
			// example, for a command whose main and summon data both differ from the dead unit's.
			if (revived != null)
			{
				VEffect.CreateAtPos("BS_RETURN_UNIT", revived.transform.position, null, true, 0f);
			}
			// The UI beam is cosmetic, so a failure there is only logged and the charge is still
			// spent.
			try
			{
				STG.self.ui.btnAction.LINE_UI_TO_UNIT(this.cmd, revived, "BEAM_B_LASER", 0.4f);
			}
			catch (Exception ex)
			{
				Debug.LogWarning(ex);
			}
			if (this.cmd != null && this.cmd.capacity != null)
			{
				// Each revival spends one charge; at zero or below the effect unsubscribes and
				// removes its command.
				this.cmd.capacity.value_left -= 1f;
				if (this.cmd.capacity.value_left <= 0f)
				{
					GlobalEvent.self.EVENT_UNIT_DIED -= this.OnUnitDie;
					this.cmd.RemoveSelf();
					this.tobedel = true;
				}
			}
		}
	}
}
