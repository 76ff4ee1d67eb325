/*
 * Plain data holder grouping the weapon, attacker, source and target of one attack.
 */
using UnityEngine;

public class AttackObject {

    public SD_Weapon wp;
    public STG_Unit attacker;
    public Transform from_transform;
    public Vector3 from_pos;
	public STG_Unit target;
    public Vector3 target_pos;
}
