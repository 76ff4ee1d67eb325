/*
 * Hands the gun point transforms set on this component to the unit when it initialises.
 */
using UnityEngine;

public class Unit_WeaponPoints : UnitAddon {
    public Transform[] gun_points;

    public override void Init(STG_Unit unit_) {
        base.Init(unit_);
        unit.SetWeaponPoint(gun_points);
    }
}
