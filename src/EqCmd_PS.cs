/*
 * When the linked weapon exists, Init builds a WeaponData for this command and binds it.
 */
using UnityEngine;

public class EqCmd_PS : EqCmd {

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
}
