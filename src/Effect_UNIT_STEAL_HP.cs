using UnityEngine;

public class Effect_UNIT_STEAL_HP : UnitEffect
{
    private float percent_per_layer;

    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_DAMAGE_TARGET += OnAttack;
        percent_per_layer = sd.main.GetAsFloat("percent_per_layer", 10);
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_DAMAGE_TARGET -= OnAttack;
    }

    void OnAttack(STG_Unit victim, float damage)
    {
        // With 10 percent per layer, 2 layers and 50 damage, this heals 10. Every hit heals at
        // least 1.
        float heal = damage * percent_per_layer * this.layer * 0.01f;
        heal = Mathf.Max(1, heal);
        target.Heal(heal);
    }

}
