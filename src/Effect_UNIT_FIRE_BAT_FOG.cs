/*
 * A unit effect spawns a fog area that grows, records damage taken by monsters inside it, and
 * releases that damage when it ends. OnStart reads radius, level and multiplier from the target's
 * command and starts the fog growing. Every half second CheckUnit tags each monster in the current
 * radius with a record effect that adds the damage it takes to dam_received here. OnEnd multiplies
 * that total and splits twice the result among the monsters still inside. OnUpdate also shows a
 * whole-second countdown of the target's remaining life.
 */
using System.Collections.Generic;
using RTSTools;
using UnityEngine;

// Token: 0x0200017C RID: 380
public class Effect_UNIT_FIRE_BAT_FOG : UnitEffect
{
	// Token: 0x0600178A RID: 6026 RVA: 0x00094C7C File Offset: 0x00092E7C
	public override void OnStart()
	{
		base.OnStart();
		this.buff_radius = target.cmd.Get<float>("buff_radius").value;
		this.buff_level = (int)target.cmd.Get<float>("buff_level").value;
		this.fire_fog_dam_mul = target.cmd.Get<float>("fire_fog_dam_mul").value;
		string logic_id = this.sd.main.GetAsString("unit_effect", "");
		if (SDBase<SD_Effect>.Has(logic_id, true))
		{
			this.unit_effect_logic = SDBase<SD_Effect>.dic[logic_id];
		}
		string debuff_id = this.sd.main.GetAsString("buff_effect", "");
		if (SDBase<SD_Effect>.Has(debuff_id, true))
		{
			this.unit_effect_debuff = SDBase<SD_Effect>.dic[debuff_id];
		}
		this.cur_radius = 0.5f;
		this.vef_fog = VEffect.CreateAtPos("BULLET_H_FIRE_BAT_FOG_AREA", target.transform.position, null, true, 0f);
		// The radius grows from 0.5 to buff_radius over one second; with a buff_radius of 4 it is
		// 2.25 after half a second.
		this.StartFog(this.buff_radius, 1f);
		// A read of -1 is caught in OnUpdate, which re-reads the max life time on the next frame.
		this.timer_read = this.target.max_life_time;
	}

	// Token: 0x0600178B RID: 6027 RVA: 0x00094DB0 File Offset: 0x00092FB0
	public override void OnUpdate()
	{
		base.OnUpdate();
		// This stays true after growth ends, but Lerp clamps its factor at 1, so the radius then
		// holds at fog_radius_end.
		if (this.fog_radius_start < this.fog_radius_end)
		{
			this.timer_grow += STG.game_delta_time;
			this.cur_radius = Mathf.Lerp(this.fog_radius_start, this.fog_radius_end, this.timer_grow / this.TIMER_MAX_grow);
			this.SetRadius(this.cur_radius);
		}
		this.timer_check += STG.game_delta_time;
		if (this.timer_check > this.TIMER_MAX_check)
		{
			// Subtracting instead of resetting keeps the half-second cadence when a frame
			// overshoots.
			this.timer_check -= this.TIMER_MAX_check;
			this.CheckUnit();
		}
		if (this.timer_read == -1f)
		{
			this.timer_read = this.target.max_life_time;
			return;
		}
		// Each time life time drops below the last floored value, the new floor plus one is shown.
		// At life time 5.9 this shows 6, and once the floor is 3 or less the text is red with "!".
		if (this.target.life_time < this.timer_read)
		{
			this.timer_read = Mathf.Floor(this.target.life_time);
			if (this.timer_read > 3f)
			{
				FloatText.CreateFloatText((this.timer_read + 1f).ToString() ?? "", this.target.transform.position, 0.8f);
				return;
			}
			FloatText.CreateFloatText(ConstData.Wrap_Red((this.timer_read + 1f).ToString() + "!"), this.target.transform.position, 0.8f);
		}
	}

	// Token: 0x0600178C RID: 6028 RVA: 0x00094EF4 File Offset: 0x000930F4
	public override void OnEnd()
	{
		base.OnEnd();
		this.vef_fog.End();
		// With no recorded damage there is no burst.
		if (this.dam_received <= 0f)
		{
			return;
		}
		this.dam_received *= this.fire_fog_dam_mul;
		Debug.Log("dam_received=" + this.dam_received.ToString() + " fire_fog_dam_mul=" + this.fire_fog_dam_mul.ToString());
		// The shared buffer holds 40 colliders, so a query returns at most 40 monsters.
		for (int i = 0; i < this.cols.Length; i++)
		{
			this.cols[i] = null;
		}
		int layerMask = ConstData.GetLayerMask(Fraction.MONSTER);
		this.col_ind = Physics2D.OverlapCircleNonAlloc(this.target.transform.position, this.cur_radius, this.cols, layerMask);
		List<STG_Unit> targets = new List<STG_Unit>();
		for (int j = 0; j < this.col_ind; j++)
		{
			if (!(this.cols[j] == null))
			{
				STG_Unit unit = this.cols[j].GetComponent<STG_Unit>();
				if (!(unit == null))
				{
					targets.Add(unit);
				}
			}
		}
		// With 100 recorded damage and a multiplier of 0.5, three monsters get 2 × 50 / 3 ≈ 33.3
		// each. With no monsters found the loop does nothing.
		float dam_each = 2f * this.dam_received / (float)targets.Count;
		foreach (STG_Unit unit in targets)
		{
			STG.self.Damage(null, unit, dam_each, true, false);
			VEffect.CreateAtPos("BULLET_T_MAC_ROCKET_HIT", unit.GetBodyCenter(), null, true, 0f);
		}
	}

	// Token: 0x0600178D RID: 6029 RVA: 0x00095080 File Offset: 0x00093280
	public void CheckUnit()
	{
		for (int i = 0; i < this.cols.Length; i++)
		{
			this.cols[i] = null;
		}
		int layerMask = ConstData.GetLayerMask(Fraction.MONSTER);
		this.col_ind = Physics2D.OverlapCircleNonAlloc(this.target.transform.position, this.cur_radius, this.cols, layerMask);
		for (int j = 0; j < this.col_ind; j++)
		{
			if (!(this.cols[j] == null))
			{
				STG_Unit unit = this.cols[j].GetComponent<STG_Unit>();
				if (!(unit == null))
				{
					// The effect lasts 2 seconds and is re-added every 0.5 seconds while the
					// monster stays inside. The cast requires unit_effect_logic to create an
					// Effect_Unit_DamReceivedRecord.
					Effect_Unit_DamReceivedRecord record = (Effect_Unit_DamReceivedRecord)unit.effect_host.AddUnitEffect(this.unit_effect_logic, this.target, 2f, false);
					record.parent_effect = this;
					record.pos_source = this.target.transform.position;
					// The record counts damage only while the monster is within the final radius
					// of the fog's position at this check.
					record.rad_source = this.fog_radius_end;
					if (this.buff_level > 0)
					{
						// The debuff uses the command's buff level and is skipped at level 0.
						unit.effect_host.AddUnitEffect_NEW(this.unit_effect_debuff, this.target, this.buff_level, 2f, false, null);
					}
				}
			}
		}
	}

	// Token: 0x0600178E RID: 6030 RVA: 0x000943D6 File Offset: 0x000925D6
	public void StartFog(float max_size = 12f, float time_max = 180f)
	{
		this.fog_radius_start = this.cur_radius;
		this.fog_radius_end = max_size;
		this.timer_check = 0f;
		this.timer_grow = 0f;
		this.TIMER_MAX_grow = time_max;
	}

	// Token: 0x0600178F RID: 6031 RVA: 0x00012408 File Offset: 0x00010608
	public void SetRadius(float r)
	{
		// Dividing by design_size makes the fog sprite's world radius equal r.
		this.vef_fog.transform.localScale = Vector3.one * r / this.vef_fog.design_size;
	}

	// Token: 0x04000E82 RID: 3714
	public float cur_radius;

	// Token: 0x04000E83 RID: 3715
	private float fog_radius_start;

	// Token: 0x04000E84 RID: 3716
	private float fog_radius_end;

	// Token: 0x04000E85 RID: 3717
	private float timer_check;

	// Token: 0x04000E86 RID: 3718
	private float TIMER_MAX_check = 0.5f;

	// Token: 0x04000E87 RID: 3719
	private float timer_grow;

	// Token: 0x04000E88 RID: 3720
	private float TIMER_MAX_grow;

	// Token: 0x04000E89 RID: 3721
	private VEffect vef_fog;

	// Token: 0x04000E8A RID: 3722
	private SD_Effect unit_effect_logic;

	// Token: 0x04000E8B RID: 3723
	private SD_Effect unit_effect_debuff;

	// Token: 0x04000E8C RID: 3724
	protected Collider2D[] cols = new Collider2D[40];

	// Token: 0x04000E8D RID: 3725
	public float dam_received;

	// Token: 0x04000E8E RID: 3726
	private float buff_radius;

	// Token: 0x04000E8F RID: 3727
	private int buff_level;

	// Token: 0x04000E90 RID: 3728
	private float fire_fog_dam_mul;

	// Token: 0x04000E91 RID: 3729
	private float timer_read;

	// Token: 0x04000E92 RID: 3730
	private int col_ind;
}
