/*
 * Adds a configured ADD mod to the target's attack speed multiplier on start.
 */
using UnityEngine;

/*
effect "Halo_Buff_ATK"
    atk_spd 0.5
end
*/
public class Effect_Halo_Buff_ATK : Effect_UNIT_Buff_Client {
    public override void OnStart()
    {
        base.OnStart();
        float atk_spd = sd.main.GetAsFloat("atk_spd");
        target.unit_data.atk_speed_mul.CreateMod(ModAction.ADD, atk_spd, mods);
    }
}
