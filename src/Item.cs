/*
 * Describes one reward or resource grant: res_type picks the kind, num the amount, and the cmd
 * fields with sd_cmd describe a command item. SAVE and LOAD convert an item to and from a DynOb
 * key/value object. The command is stored by name and resolved again through the SD_Cmd table. The
 * other methods switch on res_type to choose an icon, a popup, a name and a description, and give
 * null, an empty string or nothing for kinds they don't list.
 */
using System.Linq;




//json
using Newtonsoft.Json;
using UnityEngine;

public class Item
{
    public SourceType source = SourceType.NONE;
    public string display_name = "";

    public CmdBaseType cmd_basetype = CmdBaseType.NONE;     // only set when the item is a CMD-Item
                                                            // only used in gameplay, not in meta gameplay

    public int num = 1;

    /// <summary>
    /// Left unset, res_type is HERO_EXP, the enum's zero value; LOAD instead falls back to GHP when
    /// the key is missing.
    /// </summary>
    public ResType res_type;
    public CmdRDSetting cmd_setting;
    public CmdItemType cmd_itemtype;
    public int cmd_level = 0;                               // what lvl is the item used for raising cmd
    public SD_Cmd sd_cmd;                                   // only set when  cmd_level = 0: buy/set spec item
    public SD_Tech sd_tech;                                 // only set when  cmd_level = 0: buy/set spec item

    /// <summary>
    /// Always 10, whatever the item's type or amount.
    /// </summary>
    internal int GetBuyPrice()
    {
        return 10;
    }

    public enum SourceType
    {
        NONE,
        FIXED_LEVEL_REWARD,
        REWARD_NODE,
    }
    /// <summary>
    /// Each value has an explicit number, so inserting entries elsewhere does not shift existing
    /// ones.
    /// </summary>
    public enum ResType
    {
        HERO_EXP = 0,
        GHP = 1,
        FIXED_CMD_ITEM = 2,
        CMD_ITEM = 3,
        RD_CMD_ITEM = 4,                                    // get rd data from sd
        
        FIXED_HERO_TECH = 5,
        HERO_TECH = 6,                                      // normal tech
        HERO_TECH2 = 7,                                     // new tech used by S S8e specialized
        RD_HERO_TECH = 8,

        METAL_CMD_REWARD = 9,
        METAL = 10,
        POP = 11,
        ENG = 12,

        BUILDER = 13,                                       // LEGACY: new builder system: like market, dynamic

        AMMO = 14,
        BD_CHARGE = 15,
    }
    public enum CmdRDSetting
    {
        NONE,
        STANDARD,
        L4,
        SHOP_STANDARD,
    }
    
    public Item()
    {

    }
    /// <summary>
    /// Sets only the type and the command; num stays 1 and the other cmd fields keep their
    /// defaults.
    /// </summary>
    public Item(SD_Cmd cmd)
    {
        res_type = ResType.CMD_ITEM;
        sd_cmd = cmd;
    }
    public Item(ResType _res_type)
    {
        res_type = _res_type;
    }


    /// <summary>
    /// Writes the type, amount and cmd fields plus the command's name, or an empty string when
    /// sd_cmd is null. display_name and sd_tech are not written, so LOAD leaves them at their
    /// defaults.
    /// </summary>
    public DynOb SAVE()
    {
        DynOb ob = new DynOb();
        ob.SetKey("source", source);
        ob.SetKey("num", num);
        
        ob.SetKey("res_type", res_type);
        ob.SetKey("cmd_setting", cmd_setting);
        ob.SetKey("cmd_basetype", cmd_basetype);
        ob.SetKey("cmd_itemtype", cmd_itemtype);
        ob.SetKey("cmd_level", cmd_level);

        ob.SetKey("sd_cmd", sd_cmd == null ? "" : sd_cmd.name);
        return ob;
    }
    public static Item LOAD(DynOb ob)
    {
        Item item = new Item();
        item.source = ob.GetKey_Enum("source", SourceType.NONE);
        // Missing keys fall back to defaults, and that gives num 0 rather than the constructor's
        // 1.
        item.num = ob.GetKey_Int("num", 0);

        item.res_type = ob.GetKey_Enum("res_type", ResType.GHP);
        item.cmd_setting = ob.GetKey_Enum("cmd_setting", CmdRDSetting.NONE);
        item.cmd_basetype = ob.GetKey_Enum("cmd_basetype", CmdBaseType.NONE);
        item.cmd_itemtype = ob.GetKey_Enum("cmd_itemtype", CmdItemType.NOT_ITEM);
        item.cmd_level = ob.GetKey_Int("cmd_level", 0);

        // sd_cmd is resolved by name only when the SD_Cmd table has it; otherwise it stays null.
        if(SDBase<SD_Cmd>.Has(ob.GetKey_String("sd_cmd", ""), true))
        {
            item.sd_cmd = SDBase<SD_Cmd>.dic[ob.GetKey_String("sd_cmd", "")];
        }

        return item;
    }



    /// <summary>
    /// Only GHP (100) and RD_CMD_ITEM (1) get a preset amount; every other type keeps its current
    /// num.
    /// </summary>
    public void SetAsDefaultNumber()
    {
        switch (res_type)
        {
            case ResType.GHP: num = 100; break;
            case ResType.RD_CMD_ITEM: num = 1; break;
        }
    }

    /// <summary>
    /// FIXED_CMD_ITEM looks up its icon by sd_cmd.name, so it needs sd_cmd set. HERO_EXP,
    /// RD_HERO_TECH, AMMO and BD_CHARGE have no case and return null.
    /// </summary>
    public Sprite GetSp(bool for_node_icon = false)
    {
        switch (res_type)
        {
            case ResType.GHP:           return IconDic.self.Get("system", "ITEM_GHP");  
            case ResType.METAL_CMD_REWARD:        return IconDic.self.Get("system", "ITEM_METAL");
            case ResType.FIXED_CMD_ITEM: return IconDic.self.Get("cmd", sd_cmd.name);         
            case ResType.CMD_ITEM:      case ResType.RD_CMD_ITEM: return IconDic.self.Get("system", "ITEM_ITEM");
            case ResType.HERO_TECH:     return IconDic.self.Get("system", "ITEM_TECH");                 
            case ResType.HERO_TECH2: return IconDic.self.Get("system", "ITEM_TECH_2");
            case ResType.FIXED_HERO_TECH:return IconDic.self.Get("system", "ITEM_TECH");        
            case ResType.METAL:        return IconDic.self.Get("system", "RES_METAL");
            case ResType.ENG:     return IconDic.self.Get("system", "RES_ENG");

            case ResType.POP: return IconDic.self.Get("system", "ITEM_POP");
            case ResType.BUILDER: return IconDic.self.Get("system", "ITEM_BUILDER");
        }
        return null;
    }

    /// <summary>
    /// currently all "ng_cmdReward" use num = 1, which will go to self bonus
    /// RD_CMD should really be item
    /// so for those should flyicon = false
    /// the others should flyicon = ture so it flys to bag
    /// 
    /// </summary>
    public bool ShouldFlyIcon()
    {
        if(res_type == ResType.RD_CMD_ITEM) return false;
        return true;
    }
    /// <summary>
    /// Only CMD_ITEM, GHP, METAL and ENG show a popup. The general popup shows a plus sign and a
    /// localized label, without num.
    /// </summary>
    public void ShowInfoPop()
    {
        switch (res_type)
        {
            case ResType.CMD_ITEM:
                SingletonCMN<UI_Manager>.self.popup_cmd_info.Show(sd_cmd);
                break;
            case ResType.GHP:
                SingletonCMN<UI_Manager>.self.popup_general.Show(string.Format("+{0}", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "ghp")));
                break;
            case ResType.METAL:
                SingletonCMN<UI_Manager>.self.popup_general.Show(string.Format("+{0}", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "metal_income")));
                break;
            case ResType.ENG:
                SingletonCMN<UI_Manager>.self.popup_general.Show(string.Format("+{0}", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "eng_income")));
                break;
        }
    }

    /// <summary>
    /// CMD_ITEM reads sd_cmd.display_name, so it needs sd_cmd set; types with no case return an
    /// empty string.
    /// </summary>
    public string ToRewardName()
    {
        switch (res_type)
        {
            case ResType.CMD_ITEM: return sd_cmd.display_name;
            case ResType.GHP: return string.Format("+{0}", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "ghp"));
            case ResType.RD_CMD_ITEM: return string.Format("+{0}", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "item"));
            case ResType.METAL: return string.Format("+{0}", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "metal"));
            case ResType.ENG: return string.Format("+{0}", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "eng"));

            case ResType.POP: return string.Format("+{0}", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "pop"));
            case ResType.BUILDER: return string.Format("+{0}", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "builder"));
        }
        return "";
    }
    /// <summary>
    /// The description differs from the name only for METAL and ENG, which use the income labels,
    /// and for CMD_ITEM, which uses the command's description. RD_CMD_ITEM has a name but no case
    /// here, so it returns an empty string.
    /// </summary>
    public string ToRewardDes()
    {
        switch (res_type)
        {
            case ResType.CMD_ITEM: return sd_cmd.display_des;
            case ResType.METAL: return string.Format("+{0}", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "metal_income"));
            case ResType.ENG: return string.Format("+{0}", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "eng_income"));
            case ResType.POP: return string.Format("+{0}", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "pop"));
            case ResType.BUILDER: return string.Format("+{0}", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "builder"));
            case ResType.GHP: return string.Format("+{0}", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "ghp"));
        }
        return "";
    }
}
