/*
 * Holds chapter rows and the filter that lists selectable chapters. ParseLine reads seven fixed
 * columns, then seven level columns into both the named fields and the levels list, and registers
 * the row. GetLogicObject instantiates a logic class named from the logic column and attaches this
 * row and, when it exists, its stage row. GetChapters walks the registered chapters and keeps
 * those that have positive weight and pass Check against the given ChapterOption name and value
 * pairs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public struct ChapterOption
{
    public string name;
    public string value;

    public ChapterOption(string name, string value)
    {
        this.name = name;
        this.value = value;
    }

    public static ChapterOption HERO(string hero_name)
    {
        return new ChapterOption("HERO", hero_name);
    }
}

public class SD_Chapter : SDBase<SD_Chapter>
{
    public string stage;

    public int weight;

    public int index;
    public string dummy;

    public ParsableObject req;

    public string logic;
    public string level1;
    public string level2;
    public string level3;
    public string level4;
    public string level5;
    public string level6;
    public string level7;
    public List<string> levels;

    public override void ParseLine(string[] line)
    {
        base.ParseLine(line);

        int ind = 0;
        Fill(line[ind++], out name);
        Fill(line[ind++], out weight);
        Fill(line[ind++], out stage);
        Fill(line[ind++], out index);
        Fill(line[ind++], out dummy);
        Fill(line[ind++], out req);
        Fill(line[ind++], out logic);

        // The list is rebuilt on every parse, so parsing the row again does not keep earlier
        // levels.
        levels = new List<string>();
        DoListString(levels, line, ind++, out level1);
        DoListString(levels, line, ind++, out level2);
        DoListString(levels, line, ind++, out level3);
        DoListString(levels, line, ind++, out level4);
        DoListString(levels, line, ind++, out level5);
        DoListString(levels, line, ind++, out level6);
        DoListString(levels, line, ind++, out level7);

        AddItemToDictionary(this);
    }

    /// <summary>
    /// The name and both descriptions are localized text keyed by the row name under separate
    /// categories.
    /// </summary>
    public string dis_name
    {
        get
        {
            return SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CHAPTER_NAME", name);
        }
    }

    public string des1
    {
        get
        {
            return SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CHAPTER_DES1", name);
        }
    }

    public string des2
    {
        get
        {
            return SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CHAPTER_DES2", name);
        }
    }

    public ChapterLogic GetLogicObject()
    {
        // The class name is ChapterLogic_ followed by the logic column. Each call returns a new
        // instance.
        Type t = Type.GetType("ChapterLogic_" + logic);
        if (t == null)
        {
            Debug.LogError("CAN NOT FIND EFFECT CLASS Type FROM " + logic);
            return null;
        }

        ChapterLogic obj = (ChapterLogic)Activator.CreateInstance(t);
        if (obj == null)
        {
            Debug.LogError("CAN NOT FIND EFFECT CLASS FROM " + logic);
            return null;
        }

        obj.sd_chapter = this;
        // Only a stage present in the stage table is attached; otherwise sd_stage stays unset.
        if (SDBase<SD_Stage>.Has(stage))
        {
            obj.sd_stage = SDBase<SD_Stage>.dic[stage];
        }
        return obj;
    }

    public Sprite GetChapterBG()
    {
        var spt = IconDic.self.Get("chapter", name);
        // Chapters without their own background fall back to the shared EMPTY sprite.
        if (spt == null)
        {
            spt = IconDic.self.Get("chapter", "EMPTY");
        }

        return spt;
    }

    /// <summary>
    /// A chapter passes when no options are given or it has no requirement. Options with an empty
    /// or unrecognised name are ignored. A HERO option fails only when the requirement has a hero
    /// key with a different value. For example, with a requirement hero A, HERO B fails, while HERO
    /// A and a requirement without a hero key both pass.
    /// </summary>
    static bool Check(SD_Chapter chapter, params ChapterOption[] opts)
    {
        if (opts == null || opts.Length == 0 || chapter.req == null)
        {
            return true;
        }

        foreach (var opt in opts)
        {
            switch(opt.name)
            {
                case "":
                    continue;
                case "HERO":
                    if (chapter.req.Has("hero") && chapter.req.GetAsString("hero", "") != opt.value)
                    {
                        return false;
                    }
                    continue;
            }
        }

        return true;
    }

    public static List<SD_Chapter> GetChapters(params ChapterOption[] opts)
    {
        var ret = new List<SD_Chapter>();
        // The result follows the table's enumeration order.
        foreach(var kp in dic.Values)
        {
            // A weight of zero or below hides the chapter from every listing, whatever the
            // options.
            if (kp.weight <= 0)
            {
                continue;
            }
            if (!Check(kp, opts))
            {
                continue;
            }

            ret.Add(kp);
        }

        return ret;
    }
}
