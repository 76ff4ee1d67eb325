/*
 * Sends damage aimed at the target onto the source unit instead. Just before the target is hurt,
 * the incoming amount is added to the source's lost HP and the damage is set to zero. The effect
 * removes itself once the source is null or dead, or is the target itself.
 */
using UnityEngine;

public class Effect_DamRedirect : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_HURT_BEFORE += OnEVENT_READY_BE_DAM;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_HURT_BEFORE -= OnEVENT_READY_BE_DAM;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        //被重定向的单位死亡，效果移除
        if (this.source == null || this.source.dead)
        {
            if (this.host != null)
            {
                host.RemoveEffect(this);
            }

            return;
        }

        if (this.source is STG_Unit u)
        {
            if (u == this.target)
            {
                host.RemoveEffect(this);
            }
        }

    }

    void OnEVENT_READY_BE_DAM(ref STG_Unit attacker, ref STG_Unit unit, ref float dam)
    {
        //被重定向的单位死亡，不再移除
        if (this.source == null || this.source.dead)
        {
            return;
        }

        //伤害吸收至图腾
        if (this.source is STG_Unit u && !u.dead)
        {
            // Damage is charged as reduced_hp, so the source dies here if that drives its current
            // HP to zero or below.
            u.reduced_hp += dam;
            if (u.cur_hp <= 0)
            {
                u.Die();
            }
            dam = 0;
        }
    }

}
