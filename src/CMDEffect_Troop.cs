using System.Collections.Generic;

/// <summary>
/// Tracks player troops while active. Subclasses hook per-unit events in AddUnit and RemoveUnit.
/// </summary>
public class CMDEffect_Troop : CmdEffect
{
	protected List<STG_Unit> units = new List<STG_Unit>();

	public override void Activate()
	{
		base.Activate();

		//bind events to all now

		units.Clear();
		foreach (var item in STG.self.unit_manager.player_troops)
		{
			AddUnit(item);
		}

		//register new created events
		SingletonCMN<GlobalEvent>.self.EVENT_TROOP_TRAINED_BY_EQ += AddUnit;
	}

	public override void Deactivate()
	{
		base.Deactivate();

		//unbind events to all now
		for (int i = units.Count - 1; i >= 0; i--)
		{
			RemoveUnit(units[i]);
		}

		//unregister new created events
		SingletonCMN<GlobalEvent>.self.EVENT_TROOP_TRAINED_BY_EQ -= AddUnit;
	}

	public virtual void OnUnitCreate(STG_Unit unit)
	{

	}

	public virtual void AddUnit(STG_Unit unit, EqCmd cmd = null)
	{
		units.Add(unit);
	}

	public virtual void RemoveUnit(STG_Unit unit)
	{
		units.Remove(unit);
	}

}
