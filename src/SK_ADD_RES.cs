/*
 * Skill that grants energy, metal or ammo at a world point. The amount is the skill data's num
 * plus a random bonus; it is shown as floating text and added to the stockpile only when the
 * flying icon's callback runs.
 */
using UnityEngine;

public class SK_ADD_RES:Skill
{
    public override void Trigger(Vector3 wpos)
    {
        base.Trigger(wpos);

        //共同資訊
        string type = sd_skill.main.GetAsString("type", "");
        int num = sd_skill.main.GetAsInt("num", 0);
        int random = sd_skill.main.GetAsInt("random", 0);

        // A loan_num value on the command replaces the configured num, truncated to an int, and
        // the random bonus is still added.
        if (cmd.HasValue("loan_num"))
        {
            num = (int)cmd.Get<float>("loan_num").value;
        }


        if (random > 0)
        {
            // Random.Range with int bounds excludes the top value, so a random of 3 adds 0, 1 or
            // 2.
            num += UnityEngine.Random.Range(0, random);
        }

        // A type that matches none of the three branches adds nothing and shows nothing.
        if(type == "eng")
        {
            AddText(ConstData.ToStrColor(num), wpos);
            STG.self.ui.fly_icon.DoFlyIcon(new Item(Item.ResType.ENG), STG.self.ui.WorldToUIPos(wpos),
                ()=>
                {
                    STG.self.eng += num;
                });
        }
        if (type == "metal")
        {
            AddText(ConstData.ToStrColor(num), wpos);
            STG.self.ui.fly_icon.DoFlyIcon(new Item(Item.ResType.METAL), STG.self.ui.WorldToUIPos(wpos),
                () =>
                {
                    STG.self.metal += num;
                });
        }
        if(type == "ammo")
        {
            Item item = new Item(SD_Cmd.dic["S_ADD_AMMO_INSTANT"]);
            item.res_type = Item.ResType.AMMO;
            AddText(ConstData.ToAmmoColor(num), wpos);
            STG.self.ui.fly_icon.DoFlyIcon(item, STG.self.ui.WorldToUIPos(wpos),
                () =>
                {
                    STG.self.ammo += num;
                });
        }
    }

    public void AddText(string name, Vector3 wpos)
    {
        STG.self.GetFloatText().Show(name, wpos, 0.8f);
    }
}
