/*
 * Lets a unit counter-attack with its command's main weapon when it is hurt. OnHurt is hooked on
 * the target's hurt event. A hit that passes every check fires the weapon back at the attacker. A
 * 0.2 second cooldown, ticked down in game time by OnUpdate, limits how often this can happen.
 */
using UnityEngine;

/*
effect "COUNTER_ATTACK_WITH_WP_PS"
end
*/
public class Effect_COUNTER_ATTACK_WITH_WP_PS : Effect_UNIT_Buff_Client
{
    WeaponData wp;

    public SuperValue<float> counter_distance = new SuperValue<float>();
    public override void OnStart()
    {
        base.OnStart();

        target.EVENT_Hurt += OnHurt;

        wp = link_cmd.weapon_main;



        // counter_distance keeps its default SuperValue unless the linked command defines the key.
        if (link_cmd.HasValue("counter_distance"))
            counter_distance = link_cmd.Get<float>("counter_distance");


    }

    float last_cd;
    public override void OnUpdate()
    {
        base.OnUpdate();

        // last_cd keeps decreasing below zero, and any value at or under zero allows a counter.
        last_cd -= STG.game_delta_time;
    }

    public override void OnEnd()
    {
        base.OnEnd();

        target.EVENT_Hurt -= OnHurt;

    }

    private void OnHurt(STG_Unit victim, STG_Unit attacker, bool continues)
    {
        // Hits with no attacker and continuous hits never trigger a counter.
        if (attacker == null)
            return;
        if (continues) return;


        // Attackers farther than counter_distance between body centers are ignored.
        if(Vector3.Distance(victim.GetBodyCenter(), attacker.GetBodyCenter()) > counter_distance.value)
        {
            return;
        }


        if (!attacker.dead && last_cd <= 0)
        {
            last_cd = 0.2f;
            Vector2 pos = target.transform.position;
            Vector2 bone_pos = pos;

            if(target.wp_points.Count > 0)
            {
                bone_pos = target.wp_points[0].position;
            }


            // The weapon is fired from the target's body center at the attacker.
            wp.sd.TriggerAt(wp, attacker, target.GetBodyCenter());
        }
        
    }


}
