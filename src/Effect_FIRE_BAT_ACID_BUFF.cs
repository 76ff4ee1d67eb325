/*
 * Slows the target and deals damage to it once per game second. The damage comes from the effect
 * data unless a linked command carries buff_level, which replaces it.
 */
using UnityEngine;

public class Effect_FIRE_BAT_ACID_BUFF : Effect_UNIT_Buff_Client
{
    float speed_down;
    float damage;
    float timer;
    public override void OnStart()
    {
        base.OnStart();
        speed_down = sd.main.GetAsFloat("speed_down", 0f);
        damage = sd.main.GetAsFloat("damage", 0f);
        if (link_cmd != null && link_cmd.HasValue("buff_level"))
        {
            this.damage = link_cmd.Get<float>("buff_level").value;
        }
        target.unit_data.move_speed.CreateMod(ModAction.MUL, -speed_down, mods);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        timer += STG.game_delta_time;
        if (timer > 1)
        {
            // Subtracting 1 instead of zeroing keeps the leftover time, so a timer of 1.3 carries
            // 0.3 into the next tick.
            timer -= 1;
            STG.self.Damage(null, target, damage);
        }
    }
}
