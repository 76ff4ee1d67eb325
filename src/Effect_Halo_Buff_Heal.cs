/*
 * Raises the target's defense once on start, then heals it every frame by a percent of its max HP
 * per second, scaled by the effect's layer count.
 */
using UnityEngine;


/*
effect "Halo_Buff_Heal"
    heal_percent 3
    def_up  0.5
end
*/
public class Effect_Halo_Buff_Heal : Effect_UNIT_Buff_Client {

    private float heal_percent_per_sec; //占总生命的百分比
    private float def_up;
    private float heal_value;

    public override void OnStart()
    {
        base.OnStart();
        heal_percent_per_sec = sd.main.GetAsFloat("heal_percent");
        def_up = sd.main.GetAsFloat("def_up");
        target.unit_data.def.CreateMod(ModAction.ADD, def_up, mods);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // Per-second percent times max HP, scaled by frame time: 3 percent of 200 HP is 6 per
        // second, or 0.12 at a 0.02 s frame, and 0.24 with 2 layers.
        heal_value = heal_percent_per_sec * target.unit_data.max_hp.value * 0.01f * STG.game_delta_time;
        STG.self.Heal(source, target, heal_value * layer, null);
    }
}
