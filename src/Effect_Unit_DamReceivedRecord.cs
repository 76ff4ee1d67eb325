using RTSTools;
using UnityEngine;

// Token: 0x0200017F RID: 383
public class Effect_Unit_DamReceivedRecord : UnitEffect
{
	// Token: 0x0600179A RID: 6042 RVA: 0x00012372 File Offset: 0x00010572
	public override void OnStart()
	{
		base.OnStart();
		this.target.EVENT_HURT_BEFORE += this.OnEVENT_READY_BE_DAM;
	}

	// Token: 0x0600179B RID: 6043 RVA: 0x00012391 File Offset: 0x00010591
	public override void OnEnd()
	{
		base.OnEnd();
		this.target.EVENT_HURT_BEFORE -= this.OnEVENT_READY_BE_DAM;
	}

	// Token: 0x0600179C RID: 6044 RVA: 0x000951EC File Offset: 0x000933EC
	private void OnEVENT_READY_BE_DAM(ref STG_Unit arg0, ref STG_Unit unit, ref float dam)
	{
		// Damage counts only while the unit is still within the fog's radius of where the fog
		// stood when it was tagged.
		if (this.parent_effect != null && ((Vector2)this.target.transform.position - this.pos_source).magnitude <= this.rad_source)
		{
			// Adds the damage as it stands before the hit is applied, to the fog that tagged this
			// unit.
			this.parent_effect.dam_received += dam;
		}
	}

	// Token: 0x04000E9A RID: 3738
	public Vector2 pos_source;

	// Token: 0x04000E9B RID: 3739
	public float rad_source;

	// Token: 0x04000E9C RID: 3740
	public Effect_UNIT_FIRE_BAT_FOG parent_effect;
}
