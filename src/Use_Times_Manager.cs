/*
 * Counts the remaining uses of a command. IsMax is false whenever the command's max_use is 0, and
 * a Use that leaves zero or fewer uses removes the command's button.
 */
using UnityEngine;

public class Use_Times_Manager {

	public EqCmd eq;

	public float uses_left;

	public bool IsMax() {
		if ( eq.sd.max_use == 0 ) {
			return false;
		}

		return this.uses_left >= eq.sd.max_use;
	} 

	public void Use() {
		uses_left --;

		if ( !IsCanUse() ) {

			if ( eq != null ) {
				STG.self.RemoveCmdBtn( eq );
			}	
		}
	}

	public bool IsCanUse() {
		return this.uses_left > 0;
	}

	public void AddUses( float num ) {
		uses_left += num;
	}

	public Use_Times_Manager( EqCmd parent, float uses ) {
		eq = parent;
		uses_left = uses;
	}
}
