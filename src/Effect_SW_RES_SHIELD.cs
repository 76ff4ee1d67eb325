/// <summary>
/// 任何我方单位受到攻击都会消耗4点元素进行减伤
/// </summary>
public class Effect_SW_RES_SHIELD : CMDEffect_Troop
{
	public float metal_scale; 
  
	public override void OnStart()
	{
		base.OnStart();
		metal_scale = sd.main.GetAsFloat("metal_scale");
	}

	/// <summary>
	/// Adds to units directly instead of through base.AddUnit, then hooks the hurt and death
	/// events; RemoveUnit undoes both.
	/// </summary>
	public override void AddUnit(STG_Unit unit, EqCmd cmd = null)
	{
		units.Add(unit);

		unit.EVENT_HURT_BEFORE += OnUnitDam;
		unit.EVENT_Die += RemoveUnit;
	}

	public override void RemoveUnit(STG_Unit unit)
	{
		units.Remove(unit);

		unit.EVENT_HURT_BEFORE -= OnUnitDam;
		unit.EVENT_Die -= RemoveUnit;
	}

	protected void OnUnitDam(ref STG_Unit arg0, ref STG_Unit unit, ref float damage)
	{
		// The cost grows with the hit: 40 damage with metal_scale 10 costs 4 metal and zeroes the
		// hit. If that can't be afforded, the full damage passes through.
		var require_re = damage / metal_scale;
		if (STG.self.CanAfford(require_re,0,0))
		{
			damage = 0;
			STG.self.metal -= require_re;
		}
	}
}
