/*
 * Flips a unit to the opposite side for the effect's duration and restores the saved side on end,
 * raising both fraction-change events each time. Converted troops are stationed with their battle
 * target cleared. Converted monsters are unregistered from the command. The effect is flagged for
 * deletion if its source dies.
 */
using UnityEngine;

public class Effect_UNIT_CONTROLLED : UnitEffect
{
    Fraction fraction_before;

    public override void OnStart()
    {
        base.OnStart();
        VEffect.CreateAtUnit("DB_MindControl_TARGET", target, true);

        fraction_before = target.fraction;
        // fraction_before keeps the original side because OnEnd restores from it rather than
        // reversing the side again.
        target.fraction = ConstData.ReverseFraction(target.fraction);

        target.SELF_FRACTION_CHANGE?.Invoke(target);
        target.TARGET_FRACTION_CHANGE?.Invoke();

        //队伍、野怪站桩，清除敌人目标
        if (target.fraction == Fraction.PLAYER)
        {
            if (target.sd.unit_type == UNIT_TYPE.TROOP)
            {
                target.unit_ai.battle_target = null;
                target.SetAsStationed();

                // Setting both the max and the value to the full duration starts the sp bar full.
                // OnUpdate then lowers sp_value along with time_left.
                target.sp_value_max = time_left;
                target.sp_value = time_left;
            }
        }
        else if (target.fraction == Fraction.MONSTER)
        {
            STG.self.command.UnRegUnit(target);
        }

        //施放者死亡接触效果
        if (this.source != null)
        {
            this.source.EVENT_Die += (STG_Unit unit) =>
            {
                tobedel = true;
            };
        }

    }

    //显示剩余时间
    public override void OnUpdate()
    {
        base.OnUpdate();
        target.sp_value = time_left;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.fraction = fraction_before;

        target.SELF_FRACTION_CHANGE?.Invoke(target);
        target.TARGET_FRACTION_CHANGE?.Invoke();

        //队伍、野怪站桩，清除站桩，清除敌人目标
        if (target.fraction == Fraction.PLAYER)
        {
            if (target.sd.unit_type == UNIT_TYPE.TROOP)
            {
                target.unit_ai.battle_target = null;
                target.SetAsStationed();
            }
        }
        else if (target.fraction == Fraction.MONSTER)
        {
            STG.self.command.UnRegUnit(target);

            target.ClearStationed();
        }

        // A max of -1 hides the sp bar, as in the hurt-cause effect.
        target.sp_value_max = -1;
    }

}
