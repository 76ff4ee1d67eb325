/*
 * Makes a unit untargetable and sets its move and general speed to zero while active. When the
 * effect ends on a player troop other than the hero, the unit is put back into stationed mode.
 */
using UnityEngine;

public class Effect_STASIS : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();

        target.unit_data.targetable.CreateMod(ModAction.SET,false, mods);
        target.unit_data.move_speed.CreateMod(ModAction.SET, 0, mods);
        target.unit_data.atk_speed_mul.CreateMod(ModAction.ADD, -1f, mods);
        target.unit_data.general_speed_mul.CreateMod(ModAction.SET, 0, mods);
    }

    public override void OnEnd()
    {
        base.OnEnd();

        if (target.fraction == Fraction.PLAYER &&
            target.sd.unit_type == UNIT_TYPE.TROOP &&
            STG.self.hero_unit != target)
        {
            target.SetAsStationed();
        }
    }

}
