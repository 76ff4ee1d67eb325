/*
 * On a direct hit from a living attacker, fires back at that attacker a weapon chosen by this
 * effect's layer count, aimed from the target's body center. It fires at most once per 0.2
 * seconds.
 */
using UnityEngine;

public class Effect_COUNTER_ATTACK_WITH_WP : UnitEffect
{
    string wp;
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_Hurt += OnHurt;
        wp = sd.main.GetAsString("wp", "");
    }
    float last_cd;
    public override void OnUpdate()
    {
        base.OnUpdate();
        // Counts down with no floor; any value at or below 0 allows the next counter.
        last_cd -= STG.game_delta_time;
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
        if (attacker != null && !attacker.dead && last_cd <= 0)
        {
            last_cd = 0.2f;
            // Layer is capped at 10: with wp "burst" and 12 layers the name is "burst_10". A name
            // with no weapon fires nothing.
            var tar = wp + "_" + Mathf.Min(layer,10);
            if (SD_Weapon.Has(tar))
            {
                SD_Weapon.dic[tar].TriggerAt(attacker, target.GetBodyCenter());
            }
        }
    }
}
