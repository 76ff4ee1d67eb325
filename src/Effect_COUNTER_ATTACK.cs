/*
 * Makes the target unit strike back at whoever last hurt it. The hurt handler records the
 * attacker, and the next update fires the target's reload weapon at that attacker and then clears
 * it.
 */
using UnityEngine;

public class Effect_COUNTER_ATTACK : UnitEffect
{
    STG_Unit attacker;
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_Hurt += OnHurt;
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        // Several hits in one frame keep only the last attacker, so at most one counter fires per
        // update.
        if (attacker != null && !attacker.dead)
        {
            Vector2 pos = target.transform.position;
            // Fires from the first weapon point when the unit has one, otherwise from its own
            // position.
            if (target.wp_points.Count > 0)
            {
                pos = target.wp_points[0].position;
            }
            target.unit_ai.reloader.sd.Trigger(target, attacker, pos);
            attacker = null;
        }
    }
    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_Hurt -= OnHurt;
    }

    private void OnHurt(STG_Unit victim, STG_Unit _attacker, bool continues)
    {
        if (continues)
        {
            return;
        }
        if (_attacker != null)
        {
            attacker = _attacker;
        }
    }
}
