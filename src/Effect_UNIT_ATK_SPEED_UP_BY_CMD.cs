/*
 * Multiplies the target's attack speed through a mod in this effect's list by up_value, which the
 * linked command's buff_level replaces when present.
 */
using UnityEngine;

//将攻速buff的加值与命令绑定，参数传入的power
public class Effect_UNIT_ATK_SPEED_UP_BY_CMD : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();

        float up_value = sd.main.GetAsFloat("up_value", 0f);
        if(link_cmd != null && link_cmd.HasValue("buff_level"))
        {
            up_value = link_cmd.Get<float>("buff_level").value;
        }

        target.unit_data.atk_speed_mul.CreateMod(ModAction.MUL, up_value, mods);
    }
}
