/*
 * Grants the target extra crit and, when crit_res is nonzero, adds crit_res metal with floating
 * text on each of its critical hits. Both values come from the effect config unless the linked
 * command carries buff_level or buff_level_B, which replace them.
 */
using UnityEngine;
using DG.Tweening;

//维京1的诀窍psv的buff，继续指挥的模块一起使用
public class Effect_TANK_CRIT_BUFF : Effect_UNIT_Buff_Client
{
    private float add_crit = 0;
    private float crit_res = 0;

    public override void OnStart()
    {
        base.OnStart();

        add_crit = sd.main.GetAsFloat("add_crit", 0f);
        crit_res = sd.main.GetAsFloat("crit_res", 0f);

        if (link_cmd != null)
        {
            if (link_cmd.HasValue("buff_level"))
            {
                add_crit = link_cmd.Get<float>("buff_level").value;
            }
            if (link_cmd.HasValue("buff_level_B"))
            {
                crit_res = link_cmd.Get<float>("buff_level_B").value;
            }
        }

        target.unit_data.crit.CreateMod(ModAction.ADD, add_crit, mods);
        
        if (crit_res != 0)
        {
            target.EVENT_Critical += OnCrit;
        }
    }

    public override void OnEnd()
    {
        base.OnEnd();
        // Removing a handler that was never added, as when crit_res is 0, leaves the event
        // unchanged in C#.
        target.EVENT_Critical -= OnCrit;
    }
    private void OnCrit(STG_Unit vitim)
    {
        STG.self.GetFloatText().Show(ConstData.Wrap_Metal("+" + ConstData.ICON_METAL + crit_res.ToString("F0")),
                   vitim.GetBodyHead(), 0.8f);
        STG.self.metal += crit_res;
    }
}
