/*
 * Buffs defense and max HP using levels from the linked command. buff_level adds defense directly,
 * and buff_level_B adds 25 max HP per point.
 */
using UnityEngine;

/*
effect "Halo_Buff_FIRE_BAT"
end
*/
public class Effect_Halo_Buff_FIRE_BAT : Effect_UNIT_Buff_Client
{
    public override void OnStart()
    {
        base.OnStart();
        float def = link_cmd.Get<float>("buff_level").value;
        float extra_hp = link_cmd.Get<float>("buff_level_B").value;

        target.unit_data.def.CreateMod(ModAction.ADD, def, mods);
        // buff_level_B 2 gives +50 max HP.
        target.unit_data.max_hp.CreateMod(ModAction.ADD, extra_hp * 25, mods);
    }
}
