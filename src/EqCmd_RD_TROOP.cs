/*
 * Troop command that picks, on each drop, one skill command at random whose name is listed in its
 * '='-separated linked_unit. It disables that command and borrows its unit and weapon before
 * dropping.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EqCmd_RD_TROOP : EqCmd_TROOP
{
	List<string> cmd_troops ;

	public override void Init ()
	{
		// bd_time must exist before base.Init, because the troop Init creates a Worker only when
		// bd_time is positive.
		this.bd_time = this.Create<float>("bd_time", this.sd.main.GetAsFloat("bd_time",1f));
		
		base.Init ();
	}

	public override void OnGameStart ()
	{
		this.cmd_troops = new List<string>( sd.linked_unit.Split('=') );
	
		base.OnGameStart ();
	}

	public override void CreateUnitFromEquip_DropPod( Vector3 wpos, bool station, System.Action<STG_Unit> callback = null ) 
	{
		//在指定的troops里选择一个
		List<EqCmd> all = new List<EqCmd>();

		WeightedList<EqCmd> wres = new WeightedList<EqCmd>();

		//随机器材
		all.AddRange( STG.self.eq_skill );
		

		foreach( var eq in all ) {
			if ( this.cmd_troops.Contains(eq.sd.name)) {
				// Every match has weight 1, so each listed troop is equally likely.
				wres.Add(eq,1);
			}
		}

		var res_cmd = wres.Get() as EqCmd_TROOP;

		// With no troop to copy yet there is nothing to drop.
		if ( res_cmd == null && this.unit_main == null ) return;

		if ( res_cmd != null ) {
			res_cmd.Enable(false);

			this.unit_main = res_cmd.unit_main;
			this.weapon_main = res_cmd.weapon_main;
		}

		
		base.CreateUnitFromEquip_DropPod( wpos, station, callback );
	}
}
