/*
 * Lowers the target's defense and max shield by flat amounts taken from the effect data. A linked
 * command's buff_level and buff_level_B override the two amounts when present.
 */
using UnityEngine;
public class Effect_UNIT_DEF_Dissolve : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        float def_down = sd.main.GetAsFloat("def_down", 0);
        float shd_down = sd.main.GetAsFloat("shd_down", 0);
        if (link_cmd != null)
        {
            if (link_cmd.HasValue("buff_level"))
            {
                def_down = link_cmd.Get<float>("buff_level").value;
            }
            if (link_cmd.HasValue("buff_level_B"))
            {
                shd_down = link_cmd.Get<float>("buff_level_B").value;
            }
        }
        // The amounts are negated, so a def_down of 5 becomes an ADD of -5.
        target.unit_data.def.CreateMod(ModAction.ADD, -def_down, mods);
        target.unit_data.max_shd.CreateMod(ModAction.ADD, -shd_down, mods);
    }
}
