/*
 * Parses rows of the hero, group, hero menu, menu item, hint, level, level action, level visual
 * and localization tables into static data objects. Each ParseLine reads one row's columns in a
 * fixed order with the inherited Fill helpers and then registers the row, and the lookups go
 * through each class's dic. Helpers built on these rows pick icons with a DEFAULT fallback and
 * scan other tables by name: techs, achievements, menu items, groups and visuals. They also build
 * runtime objects from class names by reflection and choose the text for the current language.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



//== 英雄信息
public class SD_Hero : SDBase<SD_Hero>
{
    public bool hide;
    public string demmy_hero_name;
    public string unit_base;
    public string cmd_leader;
    public string unit_worker;
    public string preset_skill;
    public string preset_troop;
    public string preset_bd;
    public string preset3;
    public string preset4;


    public ParsableObject po_values;


    /// <summary>
    /// Reads twelve columns. The bd preset column comes before the troop preset column, which is
    /// the reverse of the field declarations.
    /// </summary>
    public override void ParseLine(string[] line)
    {
        int ind = 0;
        this.Fill(line[ind++], out name);
        this.Fill(line[ind++], out hide);
        this.Fill(line[ind++], out demmy_hero_name);
        this.Fill(line[ind++], out unit_base);
        this.Fill(line[ind++], out cmd_leader);
        this.Fill(line[ind++], out unit_worker);
        this.Fill(line[ind++], out preset_skill);
        this.Fill(line[ind++], out preset_bd);
        this.Fill(line[ind++], out preset_troop);
        this.Fill(line[ind++], out preset3);
        this.Fill(line[ind++], out preset4);
        this.Fill(line[ind++], out po_values);

        AddItemToDictionary(this);
    }


    public string display_name
    {
        get
        {
            return GlobalLocalization.self.GetLocalizedString("HERO_NAME", this.name);
        }
    }



    /// <summary>
    /// Falls back to the DEFAULT key of the hero_icon set when no icon has this hero's name;
    /// GetIconHex and GetProtrait below do the same with their own sets.
    /// </summary>
    public Sprite GetIcon()
    {
        if (IconDic.self.Has("hero_icon", this.name))
        {
            return IconDic.self.Get("hero_icon", this.name);
        }
        else
        {
            return IconDic.self.Get("hero_icon", "DEFAULT");
        }
    }

    public Sprite GetIconHex()
    {
        if (IconDic.self.Has("hero_icon_hex", this.name))
        {
            return IconDic.self.Get("hero_icon_hex", this.name);
        }
        else
        {
            return IconDic.self.Get("hero_icon_hex", "DEFAULT");
        }
    }


    public Sprite GetProtrait()
    {
        if (IconDic.self.Has("hero_protrait", this.name))
        {
            return IconDic.self.Get("hero_protrait", this.name);
        }
        else
        {
            return IconDic.self.Get("hero_protrait", "DEFAULT");
        }
    }



    /// <summary>
    /// Scans every tech for those whose hero field equals this name, in dictionary enumeration
    /// order, and builds a new list on each call.
    /// </summary>
    public List<SD_Tech> GetTech()
    {
        List<SD_Tech> list = new List<SD_Tech>(); ;
        foreach (SD_Tech t in SD_Tech.dic.Values)
        {
            if (t.hero == this.name)
            {
                list.Add(t);
            }
        }
        return list;
    }



    /// <summary>
    /// Filled lazily and then returned as is, so achievements registered after the first call are
    /// not included.
    /// </summary>
    private Dictionary<string, List<SD_Ach>> dic_group_ach;
    /// <summary>
    /// Groups this hero's achievements by their group key and sorts each group by ind in ascending
    /// order, so inds 3, 1, 2 become 1, 2, 3.
    /// </summary>
    public Dictionary<string, List<SD_Ach>> GetMedalGroup()
    {
        if (this.dic_group_ach != null)
        {
            return this.dic_group_ach;
        }
        this.dic_group_ach = new Dictionary<string, List<SD_Ach>>();
        foreach (SD_Ach ach in SD_Ach.dic.Values)
        {
            if (ach.hero == this.name)
            {
                if (!this.dic_group_ach.ContainsKey(ach.group))
                {
                    this.dic_group_ach.Add(ach.group, new List<SD_Ach>());
                }
                this.dic_group_ach[ach.group].Add(ach);
            }
        }


        foreach (List<SD_Ach> list in this.dic_group_ach.Values)
        {
            list.Sort((SD_Ach lhs, SD_Ach rhs) => { return lhs.ind - rhs.ind; });
        }
        return this.dic_group_ach;
    }



}


public class SD_Group : SDBase<SD_Group>
{
    public float weight;
    public string note;
    public string level;
    public string[] troopsA;
    public string[] troopsB;
    public string[] troopsC;
    public string[] buff_unit;
    public string[] towers;
    public string[] decos;

    /// <summary>
    /// Reads weight, note, level and three troop arrays, then replaces troopsA with A, B and C
    /// joined in that order. For example, [a], [b], [c] become [a, b, c], while troopsB and troopsC
    /// keep their own values. AddRange needs all three arrays to be non-null.
    /// </summary>
    public override void ParseLine(string[] line)
    {
        int ind = 0;
        this.Fill(line[ind++], out name);

        this.Fill(line[ind++], out weight);
        this.Fill(line[ind++], out note);
        this.Fill(line[ind++], out level);
        this.Fill(line[ind++], out this.troopsA);
        this.Fill(line[ind++], out this.troopsB);
        this.Fill(line[ind++], out this.troopsC);
        List<string> ls = new List<string>();
        ls.AddRange(troopsA);
        ls.AddRange(troopsB);
        ls.AddRange(troopsC);
        this.troopsA = ls.ToArray();
        this.Fill(line[ind++], out this.buff_unit);
        this.Fill(line[ind++], out this.towers);
        this.Fill(line[ind++], out this.decos);

        AddItemToDictionary(this);
    }

    /// <summary>
    /// Returns the first group, in dictionary enumeration order, whose level equals level_name;
    /// logs a warning and returns null when none matches.
    /// </summary>
    public static SD_Group GetGroup(string level_name)
    {
        foreach (SD_Group group in SD_Group.dic.Values)
        {
            if (group.level == level_name)
            {
                return group;
            }
        }
        Debug.LogWarning($"不存在关卡为{level_name}的Group!");
        return null;
    }




}

//===========================HeroMenu
public class SD_Hero_Menu : SDBase<SD_Hero_Menu>
{
    public ParsableObject ui;//ui
    public string type;//type
    public string note;//note
    public ParsableObject main;//main

    public string dummy_title;
    public string dummy_des;



    /// <summary>
    /// title and des come from localization by row name; dummy_title and dummy_des only hold the
    /// table text.
    /// </summary>
    public string title
    {
        get
        {
            return GlobalLocalization.self.GetLocalizedString("HEROMENU_TITLE", this.name);
        }
    }

    public string des
    {
        get
        {
            return GlobalLocalization.self.GetLocalizedString("HEROMENU_DES", this.name);
        }
    }

    /// <summary>
    /// Reads seven columns; main is made non-null so callers can read it without a check.
    /// </summary>
    public override void ParseLine(string[] line)
    {
        int ind = 0;
        this.Fill(line[ind++], out name);
        this.Fill(line[ind++], out ui);
        this.Fill(line[ind++], out type);
        this.Fill(line[ind++], out this.dummy_title);
        this.Fill(line[ind++], out this.dummy_des);
        this.Fill(line[ind++], out note);
        this.Fill(line[ind++], out main);

        if (main == null)
        {
            main = new ParsableObject();
        }

        AddItemToDictionary(this);
    }




    /// <summary>
    /// Uses the item's icon key as the name to look up in the cmd icon set; returns null when the
    /// item has no icon key.
    /// </summary>
    public Sprite GetIconSp(ParsableObject item)
    {
        if (item.Has("icon"))
        {
            return IconDic.self.Get("cmd", item.GetAsString("icon"));
        }
        return null;
    }



    /// <summary>
    /// Collects every menu item whose hero_menu column equals this menu's name, scanning all items
    /// on each call.
    /// </summary>
    public List<SD_Hero_Menu_Item> GetItems()
    {
        List<SD_Hero_Menu_Item> list_items = new List<SD_Hero_Menu_Item>();
        foreach (SD_Hero_Menu_Item item in SD_Hero_Menu_Item.dic.Values)
        {
            if (item.hero_menu == this.name)
            {
                list_items.Add(item);
            }
        }
        return list_items;
    }





}





public class SD_Hero_Menu_Item : SDBase<SD_Hero_Menu_Item>
{

    public string hero_menu;//hero menu from ui of HeroMenu
    public string dummy_title;
    public string dummy_des;
    public float weight;//weight
    public float metal_cost;//metal cost
    public ParsableObject main;//main


    public string cmd;
    public string tech;
    public string title
    {
        get
        {
            return GlobalLocalization.self.GetLocalizedString("HEROMENU_ITEM_NAME", this.name);
        }
    }

    public string des
    {
        get
        {
            return GlobalLocalization.self.GetLocalizedString("HEROMENU_ITEM_DES", this.name);
        }
    }

    /// <summary>
    /// Nine columns are read after base.ParseLine runs; cmd and tech are the last two.
    /// </summary>
    public override void ParseLine(string[] line)
    {
        base.ParseLine(line);
        int ind = 0;
        this.Fill(line[ind++], out name);
        this.Fill(line[ind++], out hero_menu);
        this.Fill(line[ind++], out dummy_title);
        this.Fill(line[ind++], out dummy_des);
        this.Fill(line[ind++], out weight);
        this.Fill(line[ind++], out metal_cost);
        this.Fill(line[ind++], out main);
        this.Fill(line[ind++], out cmd);
        this.Fill(line[ind++], out tech);
        AddItemToDictionary(this);
    }




    public Sprite GetIconSp()
    {
        return IconDic.self.Get("shop", this.name);
    }




    /// <summary>
    /// Builds the runtime item from the class named 'HeroMenuItem_' plus main's name, so main named
    /// Buy gives HeroMenuItem_Buy. Only names that resolve are cached; an unresolved name is looked
    /// up again on the next call, logged, and null is returned. Init runs after menu is set, so it
    /// already sees the owning menu.
    /// </summary>
    public HeroMenuItem CreateItem(HeroMenu menu)
    {
        HeroMenuItem hmi = null;
        string namepkg = "HeroMenuItem_" + main.name;
        if (dic_type.ContainsKey(namepkg))
        {
            hmi = (HeroMenuItem)System.Activator.CreateInstance(dic_type[namepkg]);
        }
        else
        {
            Type type_target = Type.GetType(namepkg);
            if (type_target != null)
            {
                dic_type.Add(namepkg, type_target);
                hmi = (HeroMenuItem)System.Activator.CreateInstance(dic_type[namepkg]);
            }
        }
        if (hmi == null)
        {
            Debug.LogError("不存在该类型:" + namepkg);
        }
        else
        {
            hmi.menu = menu;
            hmi.Init(this);
        }
        return hmi;
    }

    /// <summary>
    /// This type cache is shared by all menu items and is separate from SD_Effect.dic_type.
    /// </summary>
    static Dictionary<string, Type> dic_type = new Dictionary<string, Type>();

}



//==============================Hint
public class SD_Hint : SDBase<SD_Hint>
{
    public string des;

    /// <summary>
    /// Reads the name and description columns after base.ParseLine runs.
    /// </summary>
    public override void ParseLine(string[] line)
    {
        base.ParseLine(line);
        int ind = 0;
        this.Fill(line[ind++], out name);
        this.Fill(line[ind++], out des);
        AddItemToDictionary(this);
    }
}


//==============================LEVEL
//关卡
public class SD_Level : SDBase<SD_Level>
{
    public float weight;
    public string dummy_name;
    public string dummy_des;
    public int rel_diff;
    public string stage;
    public string map;
    public ParsableObject po_class;
    public string[] actions;
    public string[] mutations;
    public string node_base;
    public string node_target;
    public string node_res;
    public string node_reward;
    public string node_sp;
    public string visual;
    public bool is_boss;

    public string special_ui;
    //相关表
    //[Action,Mutation,Node]


    public override void ParseLine(string[] line)
    {

        // Reads seventeen columns; is_boss is the fifth, ahead of stage and map.
        int ind = 0;
        this.Fill(line[ind++], out this.name);//name
        this.Fill(line[ind++], out weight);
        this.Fill(line[ind++], out dummy_name);
        this.Fill(line[ind++], out dummy_des);
        this.Fill(line[ind++], out is_boss);
        this.Fill(line[ind++], out stage);
        this.Fill(line[ind++], out map);
        this.Fill(line[ind++], out po_class);
        this.Fill(line[ind++], out actions);
        this.Fill(line[ind++], out mutations);
        this.Fill(line[ind++], out node_base);
        this.Fill(line[ind++], out node_target);
        this.Fill(line[ind++], out node_res);
        this.Fill(line[ind++], out node_reward);
        this.Fill(line[ind++], out node_sp);
        this.Fill(line[ind++], out this.visual);
        this.Fill(line[ind++], out this.special_ui);
        AddItemToDictionary(this);
    }

    public string display_name
    {
        get
        {
            return GlobalLocalization.self.GetLocalizedString("LEVEL_NAME", this.name);
        }
    }
    public string des
    {
        get
        {
            return GlobalLocalization.self.GetLocalizedString("LEVEL_DES", this.name);
        }
    }

    /// <summary>
    /// Creates a LevelData of the class named by po_class, using its parameterless constructor; a
    /// name that does not resolve is logged.
    /// </summary>
    public LevelData GenLevelDataObj()
    {
        Type type_level_data = Type.GetType(this.po_class.name);
        if (type_level_data == null)
        {
            Debug.LogError("GenLevelDataObj ERROR: " + this.po_class.name);
        }
        return (LevelData)System.Activator.CreateInstance(type_level_data);
    }


    /// <summary>
    /// Uses the level's own icon when one exists, otherwise the DEFAULT level icon.
    /// </summary>
    public Sprite GetLevelIcon()
    {
        if (IconDic.self.Has("level", this.name))
        {
            return IconDic.self.Get("level", this.name);
        }
        return IconDic.self.Get("level", "DEFAULT");
    }
}


public class SD_Level_Action : SDBase<SD_Level_Action>
{
    public string note;
    public ParsableObject action1;
    public ParsableObject action2;
    public ParsableObject action3;
    public ParsableObject action4;
    public ParsableObject action5;
    public ParsableObject action6;
    public ParsableObject action7;
    public ParsableObject action8;
    public ParsableObject action9;
    public ParsableObject action10;
    //[OnceAction|Round]
    public List<ParsableObject> actions;

    /// <summary>
    /// Reads name and note, then ten action columns, each passed to DoListPO together with the
    /// shared actions list and its own actionN field.
    /// </summary>
    public override void ParseLine(string[] line)
    {
        int ind = 0;
        this.Fill(line[ind++], out name);
        this.Fill(line[ind++], out note);
        this.actions = new List<ParsableObject>();
        this.DoListPO(this.actions, line, ind++, out action1);
        this.DoListPO(this.actions, line, ind++, out action2);
        this.DoListPO(this.actions, line, ind++, out action3);
        this.DoListPO(this.actions, line, ind++, out action4);
        this.DoListPO(this.actions, line, ind++, out action5);
        this.DoListPO(this.actions, line, ind++, out action6);
        this.DoListPO(this.actions, line, ind++, out action7);
        this.DoListPO(this.actions, line, ind++, out action8);
        this.DoListPO(this.actions, line, ind++, out action9);
        this.DoListPO(this.actions, line, ind++, out action10);
        AddItemToDictionary(this);
    }
}

public class SD_Level_Visual : SDBase<SD_Level_Visual>
{
    public string note;
    public string color;
    public float color_strength;
    public string[] weather;
    public string stage;


    public override void ParseLine(string[] line)
    {
        int ind = 0;
        this.Fill(line[ind++], out name);
        this.Fill(line[ind++], out note);
        this.Fill(line[ind++], out this.color);
        this.Fill(line[ind++], out this.color_strength);
        this.Fill(line[ind++], out this.weather);
        this.Fill(line[ind++], out this.stage);
        AddItemToDictionary(this);
    }

    /// <summary>
    /// Adds every visual whose stage is empty or equals the given stage, all with the same weight
    /// of 1. It then draws with Get instead of GetRemove.
    /// </summary>
    public static SD_Level_Visual GetRandomWeather(string stage)
    {
        WeightedList<SD_Level_Visual> wl = new WeightedList<SD_Level_Visual>();

        foreach (SD_Level_Visual slv in SD_Level_Visual.dic.Values)
        {
            if (slv.stage == "" || slv.stage == stage)
            {
                wl.Add(slv, 1);
            }
        }

        return wl.Get();
    }
}



//==============================Localization
public class SD_Localization : SDBase<SD_Localization>
{
    /// <summary>
    /// Terms grouped by category, filled in parse order by RegToDicByCate.
    /// </summary>
    public static Dictionary<string, List<SD_Localization>> dic_terms_by_cate = new Dictionary<string, List<SD_Localization>>();

    public string pic;
    public string des;
    public string note;

    public string zh_CN;
    public string en;
    public string zh_TW;
    public string fr;
    public string da;
    public string ja;
    public string ko;
    public string ru;
    public string es;
    public string pt;
    public string vi;
    /// <summary>
    /// Language texts indexed by the numeric value of cur_language, so this order must match that
    /// enum: index 0 is zh_CN and index 1 is en.
    /// </summary>
    public string[] strings;

    /// <summary>
    /// Reads sixteen columns: name, category, picture, description and note, then eleven language
    /// columns.
    /// </summary>
    public override void ParseLine(string[] line)
    {
        int ind = 0;
        this.Fill(line[ind++], out name);
        this.Fill(line[ind++], out cate);
        this.Fill(line[ind++], out pic);
        this.Fill(line[ind++], out des);
        this.Fill(line[ind++], out note);
        this.Fill(line[ind++], out zh_CN);
        this.Fill(line[ind++], out en);
        this.Fill(line[ind++], out zh_TW);
        this.Fill(line[ind++], out fr);
        this.Fill(line[ind++], out da);
        this.Fill(line[ind++], out ja);
        this.Fill(line[ind++], out ko);
        this.Fill(line[ind++], out ru);
        this.Fill(line[ind++], out es);
        this.Fill(line[ind++], out pt);
        this.Fill(line[ind++], out vi);
        this.strings = new string[] { zh_CN, en, zh_TW, fr, da, ja, ko, ru, es, pt, vi };
        // Each term is registered both through the category-aware dictionary and in
        // dic_terms_by_cate.
        AddItemToDictionaryWithCate(this);
        RegToDicByCate();
    }

    public void RegToDicByCate()
    {
        if (!dic_terms_by_cate.ContainsKey(this.cate))
        {
            dic_terms_by_cate.Add(this.cate, new List<SD_Localization>());
        }
        dic_terms_by_cate[this.cate].Add(this);
    }

    /// <summary>
    /// Returns the current language's text. If that cell is empty, it returns the en column when
    /// allow_empty is true, and that column may itself be empty. When allow_empty is false it
    /// returns 'cate/name', e.g. 'UI/OK', so a missing translation shows its key.
    /// </summary>
    public string GetLocalizedString(bool allow_empty = true)
    {
        string final_str = strings[(int)GlobalLocalization.self.cur_language];
        if (final_str == "")    //如果控制表没填
        {
            if (allow_empty)
            {
                return this.strings[1];
            }
            else
            {
                return this.cate + "/" + this.name;
            }
        }
        return final_str;
    }

}
