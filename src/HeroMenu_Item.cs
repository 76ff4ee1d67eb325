/*
 * Concrete HeroMenuItem kinds, each overriding Call to apply its purchase after base.Call. They
 * add a unit effect to the node's core unit, apply values to its weapon or unit data, open a UI
 * window by name, or move metal between the player and a bank. The bank balance is kept in the
 * global open_dic under "BANK_BALANCE" with a default of 0, so deposits and withdrawals share it
 * across menus.
 */
using UnityEngine;

public class HeroMenuItem_EFFECT : HeroMenuItem
{
    string effect;
    float time;
    bool stackable;
    int layer;
    public override void Init(SD_Hero_Menu_Item item)
    {
        base.Init(item);
        effect = sd.main.object_value;
        // Time is -1 when absent and layer is 0; both are passed straight to AddUnitEffect_NEW.
        time = sd.main.GetAsFloat("time", -1);
        layer = sd.main.GetAsInt("layer", 0);
        stackable = sd.main.GetAsBool("stackable", false);
    }

    public override void Call()
    {
        base.Call();
        // When the node has no core unit, base.Call still runs but no effect is added.
        if (menu.node.core_unit != null)
        {
            menu.node.core_unit.effect_host.AddUnitEffect_NEW(SDBase<SD_Effect>.dic[effect], null, layer, time, stackable, null);
        }
    }


}
public class HeroMenuItem_VALUE : HeroMenuItem
{
    public override void Call()
    {
        base.Call();
        string sd_t = sd.main.object_value;
        if (menu.node.core_unit != null)
        {
            // object_value picks the target; any value other than WP or UNIT applies nothing.
            switch (sd_t)
            {
                case "WP":
                    menu.node.core_unit.wp_data.AppleValueWithPO(sd.main);
                    break;
                case "UNIT":
                    menu.node.core_unit.unit_data.AppleValueWithPO(sd.main);
                    break;
                default:
                    break;
            }
        }

    }
}
public class HeroMenuItem_OPEN_UI : HeroMenuItem
{
    public override void Call()
    {
        base.Call();
        SingletonCMN<UI_Manager>.self.GetWindow(sd.main.object_value, false).Show();
    }

}
public class HeroMenuItem_DEPOSIT : HeroMenuItem
{
    public override void Call()
    {
        base.Call();
        int balance = SingletonCMN<GlobalObject>.self.main.open_dic.GetKey_Int("BANK_BALANCE", 0);
        // The deposit equals the item's metal_cost; for example, a balance of 50 and a cost of 30
        // gives 80.
        balance += (int)metal_cost;
        SingletonCMN<GlobalObject>.self.main.open_dic.SetKey("BANK_BALANCE", balance);
    }
}
public class HeroMenuItem_WITHDRAW : HeroMenuItem
{
    int num;
    public override bool CanAfford()
    {
        int balance = SingletonCMN<GlobalObject>.self.main.open_dic.GetKey_Int("BANK_BALANCE", 0);
        // An empty bank blocks the purchase before the base affordability check runs.
        if (balance <= 0) return false;
        return base.CanAfford();
    }
    public override void RenderBTN(CMN_BTN btn)
    {
        base.RenderBTN(btn);
        int balance = SingletonCMN<GlobalObject>.self.main.open_dic.GetKey_Int("BANK_BALANCE", 0);
        UI_HeroMenu_ItemBtn temp = btn as UI_HeroMenu_ItemBtn;
        // Shows the amount a withdrawal would really pay out; for example, a balance of 40 and a
        // num of 100 shows 40, and the text is red when the bank is empty.
        string numText = ConstData.ICON_METAL + Mathf.Min(balance, num).ToString();
        if (balance > 0)
        {
            numText = ConstData.Wrap_Metal(numText);
        }
        else
        {
            numText = ConstData.Wrap_Red(numText);
        }
        temp.SetText(temp.text.text + numText);
    }
    public override void Init(SD_Hero_Menu_Item item)
    {
        base.Init(item);
        num = item.main.GetAsInt("num", 0);
    }
    public override void Call()
    {
        base.Call();
        int balance = SingletonCMN<GlobalObject>.self.main.open_dic.GetKey_Int("BANK_BALANCE", 0);
        int withdraw = 0;
        // Withdraws num when the bank covers it and otherwise empties the bank; a balance of 40
        // with a num of 100 pays 40 and leaves 0.
        if (balance >= num)
        {
            balance -= num;
            SingletonCMN<GlobalObject>.self.main.open_dic.SetKey("BANK_BALANCE", balance);
            withdraw = num;
        }
        else
        {
            withdraw = balance;
            balance = 0;
            SingletonCMN<GlobalObject>.self.main.open_dic.SetKey("BANK_BALANCE", balance);
        }
        // The bank is debited at once, but metal is added only when the icon that flies from this
        // item's button finishes.
        STG.self.ui.fly_icon.DoFlyIcon(new Item(Item.ResType.METAL), ((Component)STG.self.ui.heromenu_manager.GetBtn(this)).transform.position,
            () =>
            {
                STG.self.metal += withdraw;
            });
    }
}
