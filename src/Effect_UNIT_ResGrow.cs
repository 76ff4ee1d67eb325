using UnityEngine;

/*
	effect "UNIT_ResGrow"
	end
 */
public class Effect_UNIT_ResGrow : UnitEffect {
}
