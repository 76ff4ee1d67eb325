/*
 * Describes one achievement row. ParseLine reads nine columns in a fixed order and registers the
 * row in the shared table. Name and description are localized text keyed by string_name. GetAchObj
 * builds the row's runtime logic object by reflection from a class name derived from the main
 * column. GetIcon picks a sprite from the icon dictionary by group and level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SD_Ach : SDBase<SD_Ach>
{
    public string hero;//这个成就与哪个首领相关
    public string group;//成就种类名
    public string string_name;//多语言string的名字

    public int ind;//同一团体的成就等级

    public string dummy_name;
    public string dummy_des;
    public ParsableObject main;

    public string note;
    
    public override void ParseLine(string[] line)
    {
        // The local ind counts columns, so the level field of the same name has to be written
        // through this.ind. The column order must match the data file.
        int ind = 0;
        Fill(line[ind++], out name);
        Fill(line[ind++], out hero);
        Fill(line[ind++], out group);
        Fill(line[ind++], out string_name);
        Fill(line[ind++], out this.ind);
        Fill(line[ind++], out dummy_name);
        Fill(line[ind++], out dummy_des);
        Fill(line[ind++], out main);
        Fill(line[ind++], out note);

        AddItemToDictionary(this);
    }

    /// <summary>
    /// Both texts are looked up by string_name rather than by the row name.
    /// </summary>
    public string display_name
    {
        get
        {
            return SingletonCMN<GlobalLocalization>.self.GetLocalizedString("ACH_NAME", string_name);
        }
    }

    public string des
    {
        get
        {
            return SingletonCMN<GlobalLocalization>.self.GetLocalizedString("ACH_DES", string_name);
        }
    }

    /// <summary>
    /// Caches Type lookups by class name, shared by all rows, so Type.GetType runs at most once per
    /// name. A name that resolved to nothing is cached as null and keeps failing without a new
    /// lookup.
    /// </summary>
    static Dictionary<string, Type> dic_type = new Dictionary<string, Type>();
    /// <summary>
    /// 返回的这个object具有成就的解锁环境 实现了 Check 与 Progress 两个函数
    /// </summary>
    /// <returns></returns>
    public Achievement GetAchObj()
    {
        // For example, a main entry named Kill looks up the class Achievement_Kill.
        string classname = "Achievement_" + main.name;
        Type t;
        if (dic_type.ContainsKey(classname))
        {
            t = dic_type[classname];
        }
        else
        {
            Type tp = System.Type.GetType(classname);
            dic_type.Add(classname, tp);

            t = tp;
        }
        if (t == null)
        {
            Debug.LogError("CAN NOT FIND ACH CLASS Type FROM " + classname);
            return null;
        }

        // Every call creates a new instance and links it back to this row through sd.
        var obj = (Achievement)Activator.CreateInstance(t);
        if (obj == null)
        {
            Debug.LogError("CAN NOT FIND ACH CLASS FROM " + classname);
            return null;
        }

        obj.sd = this;
        return obj;
    }
    
    /// <param name="completed">如果评是已解锁的话 则返回对应等级的成就图标 否则返回该组默认的成就图标</param>
    /// <returns></returns>
    public Sprite GetIcon(bool completed = true)
    {
        /// 这么写的根据是 sd.ach 的成就icon写法
        string spt_string = group + "_";
        // For example, group win at level 3 gives win_3 when completed and win_0 otherwise. If
        // neither icon exists, the DEFAULT icon is returned.
        if (completed)
        {
            spt_string += ind;
        }
        else
        {
            spt_string += 0;
        }

        if (IconDic.self.Has("ach" , spt_string))
        {
            return IconDic.self.Get("ach",spt_string);
        }
        
        return IconDic.self.Get("ach","DEFAULT");
    }
}
