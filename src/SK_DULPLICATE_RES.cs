/*
 * Skill that doubles the player's metal by adding the current amount, truncated to an int, once
 * the flying icon lands. It also plays the configured effect and the general cast effect.
 */
using UnityEngine;


public class SK_DULPLICATE_RES : Skill
{
    public override void Trigger(Vector3 wpos)
    {
        base.Trigger(wpos);

        // The amount is captured now, so any metal gained before the icon lands is not doubled.
        int metal_num = (int)STG.self.metal;

        AddText(ConstData.ToStrColor(metal_num) +"x2", wpos + new Vector3(0, 1));
        STG.self.ui.fly_icon.DoFlyIcon(new Item(Item.ResType.METAL), STG.self.ui.WorldToUIPos(wpos),
            () =>
            {
                STG.self.metal += metal_num;
            });

        //VFX
        if (sd_skill.main.Has("veffect"))
        {
            VEffect.CreateAtPos(sd_skill.main.GetAsString("veffect", ""), wpos);
        }

        VEffect_GeneralSkillCast.CreateVEffect_GeneralSkillCast(wpos,IconDic.self.Get("cmd", sd_skill.name));
    }

    public void AddText(string name, Vector3 wpos)
    {
        STG.self.GetFloatText().Show(name, wpos, 0.8f);
    }
}
