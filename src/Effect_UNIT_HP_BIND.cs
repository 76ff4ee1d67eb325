/*
 * Binds the source to the target. The source cannot move, and every hit on it is moved onto the
 * target's HP. The bond breaks once either unit is gone or they are farther apart than distance.
 */
using UnityEngine;

public class Effect_UNIT_HP_BIND : UnitEffect
{
    float distance = 0;

    public override void OnStart()
    {
        base.OnStart();
        source.EVENT_HURT_BEFORE += OnSourceBeDam;
        source.move?.DisableMove();
        distance = sd.main.GetAsFloat("distance",0);
    }

    public override void OnEnd()
    {
        base.OnEnd();
        source.EVENT_HURT_BEFORE -= OnSourceBeDam;
        if(!source.dead) source.move?.EnableMove();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if(!target || !source || Vector2.Distance(target.transform.position, source.transform.position) > distance)
        {
            this.tobedel = true;
        }
    }
    public void OnSourceBeDam(ref STG_Unit arg0, ref STG_Unit self, ref float damage)
    {
        // The hit was cancelled on the source, so when the target's HP runs out it is killed here
        // with the source credited.
        target.reduced_hp += damage;
        damage = 0;
        if (target.cur_hp <= 0)
        {
            target.EVENT_Killed?.Invoke(source);
            target.Die();
            SingletonCMN<GlobalEvent>.self.EVENT_UNIT_KILLED?.Invoke(source, target);
        }
    }
}
