/*
 * While the source holds the target, pauses the target's reloader and shows the source's HP
 * percent on the target's sp bar. The effect ends once the source is gone, dead or without a
 * collider, and sp_value_max is then set to -1.
 */
using UnityEngine;

public class Effect_UNIT_Stomack : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        target.unit_ai.reloader.active_by_script = false;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (source != null && !source.dead && !source.no_collider)
        {
            target.sp_value_max = 1f;
            target.sp_value = source.cur_hp_percent;
        }
        else
        {
            target.sp_value_max = -1;
            this.tobedel = true;
        }
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.unit_ai.reloader.active_by_script = true;
    }
}
