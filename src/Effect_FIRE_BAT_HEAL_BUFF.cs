/*
 * Raises the target's defense by a flat amount and heals it continuously by a percentage of its
 * max HP per second. A linked command's buff_level replaces the heal percent, and its buff_level_B
 * replaces the defense bonus.
 */
using UnityEngine;

public class Effect_FIRE_BAT_HEAL_BUFF : Effect_UNIT_Buff_Client
{
    float heal_percent_per_sec = 0f;
    float def_up = 0f;
    float heal_value;
    public override void OnStart()
    {
        base.OnStart();
        heal_percent_per_sec = sd.main.GetAsFloat("heal_percent", 0f);
        def_up = sd.main.GetAsFloat("def_up", 0f);
        if (link_cmd != null)
        {
            if (link_cmd.HasValue("buff_level"))
            {
                this.heal_percent_per_sec = link_cmd.Get<float>("buff_level").value;
            }
            if (link_cmd.HasValue("buff_level_B"))
            {
                this.def_up = link_cmd.Get<float>("buff_level_B").value;
            }
        }
        target.unit_data.def.CreateMod(ModAction.ADD, def_up, mods);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // Scaling by frame time makes the rate per second. For example, 2 percent of 500 max HP
        // over a 0.02 frame gives 2*500*0.01*0.02 = 0.2, which is then multiplied by layer.
        heal_value = heal_percent_per_sec * target.unit_data.max_hp.value * 0.01f * STG.game_delta_time;
        STG.self.Heal(source, target, heal_value * layer);
    }
}
