/*
 * Picks the unit's sprite from its faction and type. Monsters use index 1 for BD units and 0
 * otherwise; all other factions use 3 and 2.
 */
using UnityEngine;

public class Unit_TempSp : UnitAddon {
    public MulSp msp;
    public override void Init(STG_Unit unit_) {
        base.Init(unit_);
        if (unit.fraction == Fraction.MONSTER) {
            if (unit.sd.unit_type == UNIT_TYPE.BD) {
                msp.setSprite(1, true);
            } else {
                msp.setSprite(0, true);
            }
            return;
        }

        if (unit.sd.unit_type == UNIT_TYPE.BD) {
            msp.setSprite(3, true);
        } else {
            msp.setSprite(2, true);
        }
    }
}
