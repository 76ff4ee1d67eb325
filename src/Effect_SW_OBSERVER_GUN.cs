using System;
using System.Collections.Generic;
using System.Linq;
using RTSTools;
using UnityEngine;

// Token: 0x02000180 RID: 384
public class Effect_SW_OBSERVER_GUN : CmdEffect
{
	// Token: 0x0600179E RID: 6046 RVA: 0x000123A2 File Offset: 0x000105A2
	public override void Activate()
	{
		base.Activate();
		this.is_activated = true;
		this.timer = 1f;
		// Damage and projectile effect are read once at activation, so data edits apply only on
		// the next activation.
		this.damage = this.cmd.sd.main.GetAsFloat("dmg", 0f);
		this.bullet = this.cmd.sd.main.GetAsString("vfx", "");
	}

	// Token: 0x0600179F RID: 6047 RVA: 0x000123E1 File Offset: 0x000105E1
	public override void Deactivate()
	{
		base.Deactivate();
		this.is_activated = false;
	}

	// Token: 0x060017A0 RID: 6048 RVA: 0x00095244 File Offset: 0x00093444
	public override void OnUpdate()
	{
		base.OnUpdate();
		if (!this.is_activated)
		{
			// While off, capacity refills at 0.2 per second per buff level; level 3 gives 0.6 per
			// second.
			this.cmd.capacity.AddCapacity(this.cmd.Get<float>("buff_level").value * 0.2f * STG.game_delta_time);
			return;
		}
		this.timer -= STG.game_delta_time;
		if (this.timer <= 0f)
		{
			// Adding 1 instead of resetting keeps the one-second rhythm when a frame overshoots.
			this.timer += 1f;
			if (this.cmd.capacity.value_left > 0f)
			{
				bool detonated = false;
				List<STG_Unit> units = new List<STG_Unit>(STG.self.unit_manager.monster.Keys);
				// A random start offset varies the order shots are queued each tick; every visible
				// on-screen monster is still hit.
				int offset = UnityEngine.Random.Range(0, units.Count);
				for (int i = units.Count - 1; i >= 0; i--)
				{
					int ind = (i + offset) % units.Count;
					if (Library.IsUnitInScreen(units[ind]))
					{
						if (!STG_Debug.use_fow || FOWSystem.self.IsVisibleSp(units[ind].GetBodyCenter()))
						{
							STG.self.ui.btnAction.PJT_UI_TO_UNIT(this.cmd, units[ind], delegate()
							{
								// Each delegate captures its own ind, declared inside the loop, so
								// every shot damages the unit it was aimed at.
								STG.self.Damage(null, units[ind], this.damage, false, false);
							}, this.bullet, 0.4f);
							detonated = true;
						}
					}
				}
				// A volley costs one charge however many enemies it hits, and none if nothing was
				// visible.
				this.cmd.capacity.value_left -= (float)(detonated ? 1 : 0);
				return;
			}
			(this.cmd as EqCmd_SW).SwitchOff();
		}
	}

	// Token: 0x04000E9B RID: 3739
	private bool is_activated;

	// Token: 0x04000E9C RID: 3740
	private float timer;

	// Token: 0x04000E9D RID: 3741
	private float damage;

	// Token: 0x04000E9E RID: 3742
	private string bullet;
}
