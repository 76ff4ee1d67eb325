/*
 * Toggle command: activated is true only when the base reports activated and the switch is on. A
 * cast runs Switch, which checks usability and on failure plays the error sound, plus a voice line
 * when the cost can't be afforded. On success it spends population, a charge, resources and a use
 * as configured, then flips the switch. Every game start turns it off.
 */
using UnityEngine;

public class EqCmd_SW : EqCmd {

	public bool switched_on = false;

	public override bool activated { get { return base.activated && switched_on; } }

	public override void Init()
	{
		base.Init ();

		if ( SD_Weapon.Has( sd.linked_wp ) ) {
			this.weapon_main = new WeaponData();
			this.weapon_main.Init();

			this.weapon_main.SetData( SD_Weapon.dic[sd.linked_wp] );
			this.weapon_main.cmd = this;
		}
	}

	public override void OnGameStart ()
	{
		base.OnGameStart ();
		switched_on = false;
	}


	public override void OnRemoteRelease(Vector3 wpos, Vector2 screen_p, bool bottom, bool max_use = false)
	{
		// max_use is always passed on as false.
		base.OnRemoteRelease (wpos, screen_p, bottom, false);
	}

	public override bool CastCMD_Single( Vector2 wpos, bool cost_res )
	{
		return Switch(cost_res);
	}

	public bool Switch( bool cost_res = true ) {

		// cost_res goes to the usability check and also decides whether metal and energy are
		// deducted below.
		var use_check = IsCMDUsable(cost_res);

		if ( use_check != EqCmd.CMDUsableResult.OK ) {
			if ( use_check == CMDUsableResult.CAN_NOT_AFFORD ) {
				SingletonCMN<SFX>.self.Play( SFX.lib.voice_insufficient, SoundChannel.VOICE );
			}

			SingletonCMN<SFX>.self.Play( SFX.lib.ac_menu_click_error, SoundChannel.UI );

			return false;
		}

		SingletonCMN<SFX>.self.Play( SFX.lib.ac_menu_click, SoundChannel.UI_HIGH );
		
		//消耗人口
		if ( pop_cost.value > 0 ) {
			// Population is taken up here as in EqCmd.CastCMD_Single, which this method replaces.
			STG.self.unit_manager.temp_unit_pop += (int)pop_cost.value;
			STG.self.unit_manager.pop_dirty = true;
		}

		if ( use_charges ) {
			charger.Use();
		}

		if ( cost_res ) {
			STG.self.metal -= GetFinalPrice_Metal();
			STG.self.eng -= GetFinalPrice_Eng();
		}

		if ( use_use_times ) {
			use_times_manager.Use();
		}
		
		if ( switched_on ) {
			SwitchOff();
		} else {
			SwitchOn();
		}

		return true;
	}

	public void SwitchOn() {
		switched_on = true;
	}

	public void SwitchOff() {
		switched_on = false;
	}
}
