/*
 * When the target unit is hurt directly by a known attacker, the effect's source unit answers: it
 * raises its trigger event and fires its reload weapon at the attacker.
 */
using UnityEngine;

public class Effect_COUNTER_AT_SOURCE : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_Hurt += OnHurt;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_Hurt -= OnHurt;
    }

    private void OnHurt(STG_Unit victim, STG_Unit attacker, bool continues)
    {
        if (continues)
        {
            return;
        }
        if (attacker != null)
        {
            Vector2 pos = source.GetBodyCenter();
            // The source fires from its first weapon point if it has one, otherwise from its body
            // center.
            if (source.wp_points.Count > 0)
            {
                pos = source.wp_points[0].position;
            }
            source.EVENT_TRIGGER?.Invoke();
            source.unit_ai.reloader.sd.Trigger(source, attacker, pos);
        }
    }
}
