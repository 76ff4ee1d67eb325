/*
 * Parses rows of the command, command-list, command-upgrade, common, death-effect and effect
 * tables into static data objects, and adds lookups built on those rows. Each ParseLine reads one
 * row's columns in a fixed order with the inherited Fill helpers. Where needed, it derives flat
 * fields from the ParsableObject columns, then registers the row through AddItemToDictionary. The
 * other methods work from those rows later through each class's dic and Has. Command lists expand
 * nested lists through SD_Cmd.dic and SD_Cmd_List.dic, common groups gather their '~' members
 * while parsing, and icons, effect classes and render components are resolved by name on demand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;
using System.Threading;

//============================================Command

//指令表
public class SD_Cmd : SDBase<SD_Cmd>
{
    //基础数据
    public string dummy_name;
    public string dummy_des;
    /// <summary>
    /// Set by the CmdBaseType Fill overload below, so an unknown type code ends up as NONE.
    /// </summary>
    public CmdBaseType type;//类型
    public string linked_unit;  //关联单位
    public string smn_unit;
    public string linked_skill;  //关联技能
    public string linked_wp;  //关联武器

    //主参数
    public ParsableObject main;

    //成本
    public ParsableObject po_cost;  //成本

    //次数
    public ParsableObject po_charges;
    public ParsableObject po_upgrade;  //升级
    public ParsableObject po_item;  //生成物品
    public ParsableObject po_uses;  //使用次数限制
    public ParsableObject po_capacity;  //使用容量限制
    public string[] cmd_effects;

    //=============== 解析后的值
    //成本
    public float metal_cost;
    public float eng_cost;
    public float ammo_cost;
    /// <summary>
    /// Read from the cost key bd_bw; bd_charge_cost below comes from the key bd_charge.
    /// </summary>
    public float bd_brandwidth;
    public float pop_cost;
    public float bd_charge_cost;
    //充能
    public bool use_charge;
    /// <summary>
    /// Read from the charges object's cd key; this field, init_charge and max_charge are not
    /// assigned when the charges column gives no object.
    /// </summary>
    public float cd_recover; //次数恢复cd
    public float init_charge;
    public float max_charge;
    //升级
    public bool use_upgrade;
    public float upgrade_metal;
    public float upgrade_eng;
    public float upgrade_time;
    //使用次数限制
    public bool use_use_times;
    public float uses;
    public float max_use;
    //次数容量限制
    public bool use_capacity;
    public float unit_value;
    public float price_value;

    /// <summary>
    /// Looked up under CMD_NAME by the row name, so the dummy_name column does not feed this
    /// property.
    /// </summary>
    public string display_name
    {
        get
        {
            return GlobalLocalization.self.GetLocalizedString("CMD_NAME", this.name);
        }
    }
    public string display_des
    {
        get
        {
            return GlobalLocalization.self.GetLocalizedString("CMD_DES", this.name);
        }
    }


    /// <summary>
    /// Reads fifteen columns in order: name, dummy name and description, type, linked unit,
    /// smn_unit, linked skill and weapon, and main. After these come the cost, charges, upgrade,
    /// uses and capacity objects and the effect list. A row with fewer cells throws
    /// IndexOutOfRangeException.
    /// </summary>
    public override void ParseLine(string[] line)
    {
        // Sets the whole calling thread to the en culture before any numbers are parsed, so
        // culture-sensitive parsing reads '.' as the decimal separator whatever the machine locale
        // is. The change stays on this thread after the method returns.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("en");
        int ind = 0;
        this.Fill(line[ind++], out name);
        this.Fill(line[ind++], out dummy_name);
        this.Fill(line[ind++], out dummy_des);
        this.Fill(line[ind++], out type);
        this.Fill(line[ind++], out linked_unit);
        this.Fill(line[ind++], out smn_unit);
        this.Fill(line[ind++], out linked_skill);
        this.Fill(line[ind++], out linked_wp);

        //主参数
        this.Fill(line[ind++], out main);

        //成本
        this.Fill(line[ind++], out po_cost);
        // The cost fields are assigned only when the cost column yields an object; otherwise they
        // keep their previous values, which are 0 on a fresh row.
        if (po_cost != null)
        {
            metal_cost = po_cost.GetAsFloat("metal");
            eng_cost = po_cost.GetAsFloat("eng");
            ammo_cost = po_cost.GetAsFloat("ammo");
            pop_cost = po_cost.GetAsFloat("pop");
            bd_brandwidth = po_cost.GetAsFloat("bd_bw");
            bd_charge_cost = po_cost.GetAsFloat("bd_charge");
        }

        //充能
        use_charge = false;
        this.Fill(line[ind++], out po_charges);
        // Any non-null charges object turns charging on, even one with none of the cd, max or init
        // keys. max is read with a second argument of 1, while cd and init are not.
        if (po_charges != null)
        {
            use_charge = true;
            cd_recover = po_charges.GetAsFloat("cd");
            max_charge = po_charges.GetAsFloat("max", 1);
            init_charge = po_charges.GetAsFloat("init");
        }

        //升级
        use_upgrade = false;
        this.Fill(line[ind++], out po_upgrade);
        // Follows the same pattern as charges: any upgrade object enables use_upgrade and supplies
        // metal, energy and time from its metal, eng and time keys.
        if (po_upgrade != null)
        {
            use_upgrade = true;
            upgrade_metal = po_upgrade.GetAsFloat("metal");
            upgrade_eng = po_upgrade.GetAsFloat("eng");
            upgrade_time = po_upgrade.GetAsFloat("time");
        }

        //使用次数限制
        this.Fill(line[ind++], out po_uses);
        if (po_uses != null)
        {
            use_use_times = true;
            uses = po_uses.GetAsInt("uses", 1);
            max_use = po_uses.GetAsInt("max");
        }
        //使用容量限制
        this.Fill(line[ind++], out po_capacity);
        // The capacity object only switches use_capacity on; no values are read from it here, and
        // unit_value and price_value are not assigned by this method.
        if (po_capacity != null)
        {
            use_capacity = true;
        }

        this.Fill(line[ind++], out cmd_effects);


        // Guarantees main is non-null after parsing, so callers can read keys from it without a
        // null check even when the column is empty.
        if (main == null)
        {
            main = new ParsableObject();
        }

        // Registration comes last, after every derived field has been set.
        AddItemToDictionary(this); //save cmd to dic
    }

    
    /// <summary>
    /// Appends the raw field text to the caller's list unchanged, with no parsing and no empty
    /// check.
    /// </summary>
    protected void Fill(string str_field, List<string> list_upgrades)
    {
        list_upgrades.Add(str_field);
    }



    /// <summary>
    /// The switch compares exact, case-sensitive text. UNIT, RD_TROOP and TROOP all map to TROOP,
    /// and SP maps to NONE silently. Any other text, such as 'troop' or 'TROOP ' with a trailing
    /// space, is logged and also becomes NONE.
    /// </summary>
    public void Fill(string str, out CmdBaseType res_cb)
    {
        //unit,hero,SP,BD,skill,powerstone,sw
        switch (str)
        {
            case "UNIT": res_cb = CmdBaseType.TROOP; break;
            case "RD_TROOP": res_cb = CmdBaseType.TROOP; break;
            case "TROOP": res_cb = CmdBaseType.TROOP; break;
            case "HERO": res_cb = CmdBaseType.HERO; break;
            case "BD": res_cb = CmdBaseType.BD; break;
            case "SKILL": res_cb = CmdBaseType.SKILL; break;
            case "PS": res_cb = CmdBaseType.PS; break;
            case "SW": res_cb = CmdBaseType.SW; break;
            case "SP": res_cb = CmdBaseType.NONE; break;
            default:
                // Printing str.Length makes invisible differences, such as trailing whitespace,
                // visible in the log.
                Debug.Log("SD_Equip type parsed into none: " + this.name + "=" + str + "@" + str.Length);
                res_cb = CmdBaseType.NONE;
                break;
        }
    }
    /// <summary>
    /// An empty cell means AUTO. An unknown code is logged as an error and also falls back to AUTO.
    /// </summary>
    public void Fill(string str, out EquipFunctionType res_cb)
    {
        switch (str)
        {
            case "": res_cb = EquipFunctionType.AUTO; break;
            case "UW": res_cb = EquipFunctionType.PURE_UNIT_WEAPON; break;
            case "SW": res_cb = EquipFunctionType.PURE_SKILL_WEAPON; break;
            case "UUW": res_cb = EquipFunctionType.UNIT_SMN_UNIT_WEAPON; break;
            case "SUW": res_cb = EquipFunctionType.SKILL_SMN_UNIT_WEAPON; break;
            case "UWU": res_cb = EquipFunctionType.UNIT_WEAPON_SMN_UNIT; break;
            case "SWU": res_cb = EquipFunctionType.SKILL_WEAPON_SMN_UNIT; break;
            default:
                Debug.LogError("EquipFunctionType type parsed into none: " + str + "@" + str.Length);
                res_cb = EquipFunctionType.AUTO;
                break;
        }
    }



    /// <summary>
    /// Looks in the cmd icon set. With the default index -1 it uses the plain name. Otherwise it
    /// tries name_index, e.g. 'Bomb_2' for index 2, then the plain name, and returns null when
    /// neither exists. With index -1 and no plain icon, it also checks the key 'Bomb_-1' before
    /// giving up.
    /// </summary>
    public Sprite GetIconSp(int index = -1)
    {
        if (index == -1 && IconDic.self.Has("cmd", this.name))
        {
            return IconDic.self.Get("cmd", this.name);
        }
        else
        {
            string key_index = this.name + "_" + index;
            if (IconDic.self.Has("cmd", key_index))
            {
                return IconDic.self.Get("cmd", key_index);
            }
            else if (IconDic.self.Has("cmd", this.name))
            {
                return IconDic.self.Get("cmd", this.name);
            }
            else
            {
                return null;
            }
        }
    }


    /// <summary>
    /// Logs two warning lists with their counts: commands with no entry in the cmd icon set (PS
    /// commands are left out), and cmd icon keys that match no command. It indexes icon_all with
    /// "cmd" directly, so it expects that set to be loaded first.
    /// </summary>
    public static void ReportIcon()
    {

        List<string> list_cmd_missing = new List<string>();
        foreach (string key in SD_Cmd.dic.Keys)
        {
            if (!IconDic.self.Has("cmd", key))
            {
                if (SD_Cmd.dic[key].type != CmdBaseType.PS)
                {
                    list_cmd_missing.Add(key);
                }
            }
        }
        List<string> list_cmd_not_used = new List<string>();
        foreach (string key in IconDic.self.icon_all["cmd"].Keys)
        {
            if (!SD_Cmd.Has(key))
            {
                list_cmd_not_used.Add(key);
            }
        }

        Debug.LogWarning("===============icon_missing:" + list_cmd_missing.Count);
        foreach (string s in list_cmd_missing)
        {
            Debug.LogWarning(s);
        }
        Debug.LogWarning("===============icon_not_used:" + list_cmd_not_used.Count);
        foreach (string s in list_cmd_not_used)
        {
            Debug.LogWarning(s);
        }

    }





}

//指令列表
public class SD_Cmd_List : SDBase<SD_Cmd_List>
{
    public string cmd1;
    public string cmd2;
    public string cmd3;
    public string cmd4;
    public string cmd5;
    public string cmd6;
    public string cmd7;
    public string cmd8;
    public string cmd9;
    public List<string> presets;


    /// <summary>
    /// Reads the name and then nine command columns; each column may name a command or another
    /// command list.
    /// </summary>
    public override void ParseLine(string[] line)
    {
        int ind = 0;
        this.Fill(line[ind++], out name);


        // presets is rebuilt on every parse and passed to DoListString with each of the nine
        // columns and the matching cmd field; GetSDCmds walks only presets.
        presets = new List<string>();
        DoListString(presets, line, ind++, out cmd1);
        DoListString(presets, line, ind++, out cmd2);
        DoListString(presets, line, ind++, out cmd3);
        DoListString(presets, line, ind++, out cmd4);
        DoListString(presets, line, ind++, out cmd5);
        DoListString(presets, line, ind++, out cmd6);
        DoListString(presets, line, ind++, out cmd7);
        DoListString(presets, line, ind++, out cmd8);
        DoListString(presets, line, ind++, out cmd9);


        AddItemToDictionary(this);
    }

    /// <summary>
    /// Appends commands to the caller's list in preset order, and expands a name that is another
    /// list by recursing into it in place. For example, presets [A, L, B], where L holds [C, D],
    /// yield A, C, D, B. A name in both tables counts as a command, and a name in neither is
    /// skipped without a log. Duplicates are kept.
    /// </summary>
    private void GetSDCmds(List<SD_Cmd> list)
    {
        // This size check runs on entry to each nested call and only logs; it does not stop the
        // recursion.
        if (list.Count > 100)
        {
            Debug.LogError("指令数量过多，请检查表是否嵌套");
        }
        foreach (string name in this.presets)
        {
            if (SD_Cmd.dic.ContainsKey(name))
            {
                list.Add(SD_Cmd.dic[name]);
            }
            else if (SD_Cmd_List.Has(name))  //嵌套包
            {
                SD_Cmd_List.dic[name].GetSDCmds(list);
            }
        }
    }

    /// <summary>
    /// Returns a fresh list on every call.
    /// </summary>
    public List<SD_Cmd> Get_SD_CMDs()
    {
        List<SD_Cmd> list = new List<SD_Cmd>();
        this.GetSDCmds(list);
        return list;
    }

    /// <summary>
    /// Clears the caller's list first, so the list's storage is reused but its previous contents
    /// are lost.
    /// </summary>
    public void Get_SD_CMDs_NonAlloc(List<SD_Cmd> list)
    {
        list.Clear();
        this.GetSDCmds(list);
    }

    /// <summary>
    /// Appends without clearing, so commands from several lists can be accumulated into one list.
    /// </summary>
    public void PutSDInto(List<SD_Cmd> list)
    {
        this.GetSDCmds(list);
    }

}



/// <summary>
/// Holds one row of nine columns: name, note, description, three effect objects, an integer cost, a
/// float weight and a single flag. The values are stored as parsed, with no derived fields.
/// </summary>
public class SD_Cmd_Up : SDBase<SD_Cmd_Up>
{
    public string note;
    public string des;
    public ParsableObject po_effect1;
    public ParsableObject po_effect2;
    public ParsableObject po_effect3;

    public int cost;
    public float weight;
    public bool single;




    public override void ParseLine(string[] line)
    {
        int ind = 0;
        this.Fill(line[ind++], out name);
        this.Fill(line[ind++], out note);
        this.Fill(line[ind++], out des);
        this.Fill(line[ind++], out po_effect1);
        this.Fill(line[ind++], out po_effect2);
        this.Fill(line[ind++], out po_effect3);


        this.Fill(line[ind++], out cost);
        this.Fill(line[ind++], out weight);
        this.Fill(line[ind++], out single);


        AddItemToDictionary(this);
    }

}



/// <summary>
/// A name such as 'loot~a' makes the row a member of the group row named 'loot'. The group's
/// list_items then form the pool for the random picks below.
/// </summary>
public class SD_Common : SDBase<SD_Common>
{
    public string des;
    public float weight;
    public float value_float;
    public string value_str;
    public string value_unit;
    public string value_cmd;


    public List<SD_Common> list_items;


    /// <summary>
    /// base.ParseLine runs before this method's own reads; the fields below are then filled from
    /// the first seven columns.
    /// </summary>
    public override void ParseLine(string[] line)
    {
        base.ParseLine(line);
        int ind = 0;
        this.Fill(line[ind++], out name);
        this.Fill(line[ind++], out des);
        this.Fill(line[ind++], out weight);
        this.Fill(line[ind++], out value_float);
        this.Fill(line[ind++], out value_str);
        this.Fill(line[ind++], out value_unit);
        this.Fill(line[ind++], out value_cmd);

        // Only the text before the first '~' is the group name, so 'loot~rare~1' joins 'loot'. A
        // member is added only if its group row was parsed earlier; otherwise it is registered but
        // joins no group. Member rows leave their own list_items unset.
        int split1 = name.IndexOf('~');
        if (split1 > -1)
        {
            string group_name = name.Substring(0, split1);
            if (SD_Common.dic.ContainsKey(group_name))
            {
                SD_Common.dic[group_name].list_items.Add(this);
            }
        }
        else
        {
            // A row without '~' starts its pool with itself, so the group row is always one of its
            // own candidates.
            this.list_items = new List<SD_Common>();
            this.list_items.Add(this);
        }

        AddItemToDictionary(this);
    }



    /// <summary>
    /// Makes a uniform pick that ignores weights. Random.Range with int bounds excludes the upper
    /// bound, so for a group row with two members the index is 0, 1 or 2.
    /// </summary>
    public SD_Common GenGroupRandomSimple()
    {
        int ind = UnityEngine.Random.Range(0, this.list_items.Count);
        return this.list_items[ind];
    }

    /// <summary>
    /// Builds a new weighted list from every pool entry's weight on each call, then draws one entry
    /// from it.
    /// </summary>
    public SD_Common GenGroupRandomWeighted()
    {
        WeightedList<SD_Common> wl = new WeightedList<SD_Common>();
        foreach (SD_Common item in this.list_items)
        {
            wl.Add(item, item.weight);
        }
        return wl.GetRemove();
    }

    /// <summary>
    /// Draws from one weighted list built once per call. If its items run out before num draws, it
    /// logs an error and returns the entries drawn so far. A num of 0 or less returns an empty
    /// list.
    /// </summary>
    public List<SD_Common> GenGroupRandomWeightedMult(int num)
    {
        List<SD_Common> list = new List<SD_Common>();
        WeightedList<SD_Common> wl = new WeightedList<SD_Common>();
        foreach (SD_Common item in this.list_items)
        {
            wl.Add(item, item.weight);
        }
        for (int i = 0; i < num; i++)
        {
            if (wl.items.Count == 0)
            {
                Debug.LogError("Error");
                return list;
            }
            else
            {
                list.Add(wl.GetRemove());
            }
        }
        return list;
    }


}



//==============================Death effect
public class SD_Death : SDBase<SD_Death>
{
    public string note;

    public string death_sfx;
    public float death_fx_time;
    public ParsableObject death_vfx1;
    public ParsableObject death_vfx2;
    public ParsableObject death_vfx3;
    public ParsableObject death_vfx4;
    /// <summary>
    /// Holds the four parsed vfx objects so ParseLine can loop over them.
    /// </summary>
    List<ParsableObject> death_vfxs;
    public List<UnitDeathEffectItem> unitDeathEffectItems;

    /// <summary>
    /// Reads name, note, sound and effect time, then four vfx columns. Each vfx column always gets
    /// its own new ParsableObject filled by Parse, so none of the four fields is null.
    /// </summary>
    public override void ParseLine(string[] line)
    {
        int ind = 0;
        this.Fill(line[ind++], out name);
        this.Fill(line[ind++], out note);

        this.Fill(line[ind++], out death_sfx);
        this.Fill(line[ind++], out death_fx_time);
        this.death_vfxs = new List<ParsableObject>();
        this.death_vfx1 = new ParsableObject();
        this.death_vfx1.Parse(line[ind++]);
        this.death_vfxs.Add(this.death_vfx1);
        this.death_vfx2 = new ParsableObject();
        this.death_vfx2.Parse(line[ind++]);
        this.death_vfxs.Add(this.death_vfx2);
        this.death_vfx3 = new ParsableObject();
        this.death_vfx3.Parse(line[ind++]);
        this.death_vfxs.Add(this.death_vfx3);
        this.death_vfx4 = new ParsableObject();
        this.death_vfx4.Parse(line[ind++]);
        this.death_vfxs.Add(this.death_vfx4);

        this.unitDeathEffectItems = new List<UnitDeathEffectItem>();
        UnitDeathEffectItem uii = new UnitDeathEffectItem();
        foreach (ParsableObject po in this.death_vfxs)
        {
            if (po != null)
            {
                // Only vfx objects with a non-empty name become death effect items. Each setting
                // is read under two keys, a long one such as delay and a short one such as D;
                // scale is read with an extra argument of 1f.
                if (po.name != null && po.name != "")
                {
                    uii.veffect = po.name;
                    uii.delay = po.GetAsFloat2("delay", "D");
                    uii.scale = po.GetAsFloat2("scale", "S", 1f);
                    uii.offset.x = po.GetAsFloat2("offset_x", "X");
                    uii.offset.y = po.GetAsFloat2("offset_y", "Y");
                    uii.relative_to_center = po.GetAsBool2("rel_to_center", "C");
                    this.unitDeathEffectItems.Add(uii);
                }
            }
        }
        AddItemToDictionary(this);
    }
}

//==============================Effect
public class SD_Effect : SDBase<SD_Effect>
{
    /// <summary>
    /// Caches Type lookups by class name for GetEffectObject, including a null result for a name
    /// that does not resolve. A missing class is therefore looked up once but logged on every call.
    /// </summary>
    public static Dictionary<string, Type> dic_type = new Dictionary<string, Type>();
    public static Dictionary<string, Sprite> dic_sp = new Dictionary<string, Sprite>();

    public string display_name;//display_name
    public string arc_type;//arc_type
    public EffectTimeType time_type;//time_type
    public bool linger;//linger
    public string des;//des
    public string class_name;//class_name
    public ParsableObject main;
    public ParsableObject unit_vfx;

    /// <summary>
    /// Reads nine columns; the last two are main and the unit_vfx object whose name chooses the
    /// renderer in CreateUnitEffect. main is made non-null afterwards.
    /// </summary>
    public override void ParseLine(string[] line)
    {
        int ind = 0;
        this.Fill(line[ind++], out name);
        this.Fill(line[ind++], out display_name);
        this.Fill(line[ind++], out arc_type);
        this.Fill(line[ind++], out time_type);
        this.Fill(line[ind++], out linger);
        this.Fill(line[ind++], out des);
        this.Fill(line[ind++], out class_name);

        this.Fill(line[ind++], out main);
        this.Fill(line[ind++], out unit_vfx);

        if (main == null)
        {
            main = new ParsableObject();
        }

        AddItemToDictionary(this);
    }

    /// <summary>
    /// Creates a new GameObject with the renderer component chosen by unit_vfx's name: VEffect,
    /// LinkEffect, SpColor or 2DFX. It hands that component the unit effect and, for the first two,
    /// settings from unit_vfx. Any other name returns null and creates nothing.
    /// </summary>
    public EffectRender CreateUnitEffect(UnitEffect ue)
    {
        switch (this.unit_vfx.name)
        {
            case "VEffect":
                EffectRender_UnitVEffect vfxunit = new GameObject() { name = "EffectRender VEffect" }.AddComponent<EffectRender_UnitVEffect>();
                vfxunit.effect = ue;
                vfxunit.vfx = this.unit_vfx.object_value;
                vfxunit.size = this.unit_vfx.GetAsFloat("size", -1);
                return vfxunit;

            case "LinkEffect":
                EffectRender_UnitLink linkrunit = new GameObject() { name = "EffectRender LinkEffect" }.AddComponent<EffectRender_UnitLink>();
                linkrunit.effect = ue;
                linkrunit.line_res = this.unit_vfx.object_value;
                linkrunit.parabola_value = this.unit_vfx.GetAsFloat("parabola", 1);
                return linkrunit;

            case "SpColor":
                EffectRender_UnitColor sprcunit = new GameObject() { name = "EffectRender SpColor" }.AddComponent<EffectRender_UnitColor>();
                sprcunit.effect = ue;
                return sprcunit;


            case "2DFX":
                EffectRender_2DFX fx2dunit = new GameObject() { name = "EffectRender 2DFX" }.AddComponent<EffectRender_2DFX>();
                fx2dunit.effect = ue;
                return fx2dunit;


            default:
                return null;
        }
    }


    /// <summary>
    /// Resolves class_name with Type.GetType, which finds non-qualified names only in the calling
    /// assembly and the core library. It then creates a new instance through the parameterless
    /// constructor on every call; the cast throws if the class is not an Effect.
    /// </summary>
    public Effect GetEffectObject()
    {
        if (!dic_type.ContainsKey(this.class_name))
        {
            Type type = Type.GetType(this.class_name);
            dic_type.Add(this.class_name, type);
        }
        Type effect_type = dic_type[this.class_name];
        if (effect_type == null)
        {
            Debug.LogError("CAN NOT FIND EFFECT CLASS Type FROM " + this.class_name);
            return null;
        }
        else
        {
            Effect effect = (Effect)System.Activator.CreateInstance(effect_type);
            if (effect == null)
            {
                Debug.LogError("CAN NOT FIND EFFECT CLASS FROM " + this.class_name);
                return null;
            }
            else
            {
                return effect;
            }
        }
    }


    public Sprite GetIconSp()
    {
        // The icon key is the part of the name before the first '<', so 'Burn<3>' uses 'Burn'; a
        // name without '<' is used whole.
        string efkey = this.name.Split('<')[0];
        return IconDic.self.Get("effect", efkey);
    }



}
