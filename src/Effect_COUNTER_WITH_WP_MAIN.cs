/*
 * Each time the target takes a non-continuous hit from a known attacker, the target's AI performs
 * its SpeicalAttack against that attacker, with no cooldown.
 */
using UnityEngine;

public class Effect_COUNTER_WITH_WP_MAIN : UnitEffect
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
            target.unit_ai.SpeicalAttack(attacker);
        }
    }
}
