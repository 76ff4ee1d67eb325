/// <summary>
/// 任何单位的攻击都会消耗5点元素进行额外4点伤害
/// </summary>
public class Effect_SW_RES_ATTACK : CMDEffect_Troop
{
	public float metal;
    public float eng;
    public float atk_add;

	public override void OnStart()
	{
		base.OnStart();
		metal = sd.main.GetAsFloat("metal");
		eng = sd.main.GetAsFloat("eng");
		atk_add = sd.main.GetAsFloat("atk_add");
	}

    /// <summary>
    /// Hooks the unit's pre-damage event, and its death event so that RemoveUnit unhooks it and
    /// drops it from units. base.AddUnit is called without cmd.
    /// </summary>
    public override void AddUnit(STG_Unit unit, EqCmd cmd = null)
    {
		base.AddUnit(unit);

		unit.EVENT_CAUSE_DAMAGE_BEFORE += OnAttack;

		unit.EVENT_Die += RemoveUnit;
	}

	public override void RemoveUnit(STG_Unit unit)
	{
		base.RemoveUnit(unit);
		unit.EVENT_CAUSE_DAMAGE_BEFORE -= OnAttack;
		unit.EVENT_Die -= RemoveUnit;
	}

    /// <summary>
    /// If metal is affordable it is paid and atk_add is added flat: with metal 5 and atk_add 4, a
    /// hit of 10 becomes 14 and costs 5 metal. Otherwise the hit is unchanged.
    /// </summary>
    public void OnAttack(ref STG_Unit victim, ref float damage)
    {
        if (STG.self.CanAfford(metal, 0, 0))
        {
            STG.self.metal -= metal;
            damage = damage + atk_add;
        }
    }

}
