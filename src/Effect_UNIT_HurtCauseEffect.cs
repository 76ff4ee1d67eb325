/*
 * Each time the host unit is hurt, at most once per interval seconds (default 30), adds the effect
 * named by "effect" to itself for time seconds. While that child effect runs, the unit's sp bar
 * shows its remaining time.
 */
using UnityEngine;

public class Effect_UNIT_HurtCauseEffect : UnitEffect
{
    private float timer_cd;
    private float timer_cd_max;
    private string effect_name;
    private float effect_time;

    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_Hurt += OnHurt;

        timer_cd = 0;
        timer_cd_max =  sd.main.GetAsFloat("interval", 30);
        effect_name = sd.main.GetAsString("effect");

        effect_time = sd.main.GetAsFloat("time", 0);
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_Hurt -= OnHurt;
    }

    private Effect child_effect;
    public override void OnUpdate()
    {
        base.OnUpdate();

        timer_cd -= STG.game_delta_time;

        // The child reference is dropped once its time runs out, so the else branch hides the bar.
        if (child_effect != null && child_effect.time_left <= 0)
        {
            child_effect = null;
        }

        if (child_effect != null)
        {
            target.sp_value_max = effect_time;
            target.sp_value = child_effect.time_left;
        }
        else
        {
            target.sp_value_max = -1; //隐藏
             
        }
    }

    /// <summary>
    /// timer_cd starts at 0, so the first hit triggers at once. With an interval of 30, another hit
    /// 10 s later is ignored.
    /// </summary>
    private void OnHurt(STG_Unit u1, STG_Unit u2, bool persistent)
    {
        //中cd显示的伤害效果时，不再产生新的效果
        if (timer_cd <= 0)
        {
            timer_cd = timer_cd_max;

            var esd = SDBase<SD_Effect>.dic[effect_name];
            child_effect = target.effect_host.AddUnitEffect_NEW(esd, null, 1, effect_time);
        }
    }

}
