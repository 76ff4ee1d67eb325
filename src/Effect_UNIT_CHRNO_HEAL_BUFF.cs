/*
 * Heals the target once by heal_percent and raises its defence by def_up, with the linked
 * command's buff_level and buff_level_B replacing the config values. Each later layer change heals
 * again by the current buff_level.
 */
using UnityEngine;
using DG.Tweening;

//霍加蒂2天赋生效的buff，继续指挥的模块一起使用
public class Effect_UNIT_CHRNO_HEAL_BUFF : UnitEffect
{
    private float heal_percent = 0;
    private float def_up = 0;

    public override void OnStart()
    {
        base.OnStart();
        heal_percent = sd.main.GetAsFloat("heal_percent", 0f);
        def_up = sd.main.GetAsFloat("def_up", 0f);
        if (link_cmd != null)
        {
            if (link_cmd.HasValue("buff_level"))
            {
                heal_percent = link_cmd.Get<float>("buff_level").value;
            }
            if (link_cmd.HasValue("buff_level_B"))
            {
                def_up = link_cmd.Get<float>("buff_level_B").value;
            }
        }

        target.Heal_Percent(heal_percent);
        target.unit_data.def.CreateMod(ModAction.ADD, def_up, mods);
    }
    public override void OnLayerChange()
    {
        base.OnLayerChange();
        if (link_cmd != null && link_cmd.HasValue("buff_level"))
        {
            heal_percent = link_cmd.Get<float>("buff_level").value;
        }
        // heal_percent is a fraction of max HP: with 1000 max HP and 0.1, lost HP falls by 100,
        // clamped so it never goes below 0.
        target.reduced_hp = Mathf.Max(0f, target.reduced_hp - target.unit_data.max_hp.value * heal_percent);
    }
}
