/*
 * Tracks progress through a chapter: it holds the chapter's LevelData list, the completed count
 * and the current level, and saves and loads that state through a DynOb. Subclasses build the
 * levels in OnInit, OnLevelStart and OnLevelComplete move progress forward, and GetNextLevel
 * reports what to play. cp, sd_chapter and sd_stage must be set before OnInit, because level
 * creation reads them. The linear subclass unlocks levels strictly in order. The tutorial subclass
 * derives progress from the global tutorial count and writes it back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class ChapterLogic
{
    //Copy of cpscript, used in callback
    public CPScript cp;

    //--Must save--//
    [MustSave]
    public SD_Chapter sd_chapter;

    [DontSave]
    public SD_Stage sd_stage;

    [MustSave]
    public int level_completed;

    [MustSave]
    public LevelData cur_level;

    [MustSave]
    public List<LevelData> levels = new List<LevelData>();

    //--------------//

    public virtual void OnInit()
    {
    }

    /// <summary>
    /// sd_chapter is replaced only when the saved key names a known chapter; otherwise the existing
    /// value is kept and must be non-null for the stage lookup. Each level is rebuilt from its own
    /// definition, loaded, and linked back to cp.
    /// </summary>
    public virtual void OnLoad(DynOb ob)
    {
        if (SDBase<SD_Chapter>.Has(ob.GetKey_String("sd_chapter")))
        {
            sd_chapter = SDBase<SD_Chapter>.dic[ob.GetKey_String("sd_chapter")];
        }

        sd_stage = SDBase<SD_Stage>.dic[sd_chapter.stage];

        level_completed = ob.GetKey_Int("level_completed");

        levels.Clear();
        foreach (DynOb o in ob.GetKey_List("levels"))
        {
            var s = o.GetKey_String("sd_level");
            var l = SDBase<SD_Level>.dic[s].GenLevelDataObj();
            l.LoadOb(o);
            l.cpscript = cp;
            levels.Add(l);
        }

        // An index of -1, which OnSave writes when cur_level is null or not in levels, leaves
        // cur_level unchanged.
        var cur_level_ind = ob.GetKey_Int("cur_level_ind");
        if (cur_level_ind > -1)
        {
            cur_level = levels[cur_level_ind];
        }
    }

    public virtual DynOb OnSave()
    {
        var ret = new DynOb();
        ret.SetKey("sd_chapter", sd_chapter.name);
        ret.SetKey("level_completed", level_completed);
        // Stored as an index so OnLoad can point cur_level at the rebuilt level object.
        ret.SetKey("cur_level_ind", levels.IndexOf(cur_level));

        var c_levels = new List<object>();
        foreach (var l in levels)
        {
            c_levels.Add(l.SaveOb());
        }

        ret.SetKey("levels", c_levels);
        return ret;
    }

    public virtual void OnLevelStart(LevelData level)
    {
        cur_level = level;

        //TA
        SingletonCMN<TAManager>.self.LevelOp(TAManager.LEVEL_ACTION.START, level);
    }

    public virtual void OnLevelComplete(LevelData level)
    {
    }

    public virtual LevelData GetNextLevel()
    {
        return null;
    }

    public virtual bool IsCPCompleted()
    {
        return false;
    }

    public virtual int GetTotalLevelNum()
    {
        return 1;
    }

    /// <summary>
    /// True when the level being played is the last; with 3 chapter levels and level_completed 2, 2
    /// + 1 &gt;= 3.
    /// </summary>
    public virtual bool IsFinalLevel()
    {
        return level_completed + 1 >= sd_chapter.levels.Count;
    }

    public virtual bool ShowGHP()
    {
        return true;
    }

    /// <summary>
    /// Following use 102 as base, if diff is 0, that lvl will be 102
    /// </summary>
    /// <returns></returns>
    protected List<int> GetRelativePattern()
    {
        // Draws one three-digit pattern by weight and splits it into one int per digit; "112"
        // yields [1, 1, 2], and "102" carries the highest weight.
        WeightedList<string> list = new WeightedList<string>();
        list.Add("102", 1);
        list.Add("110", 0.25f);
        list.Add("112", 0.75f);
        list.Add("100", 0.2f);
        list.Add("221", 0.2f);
        list.Add("111", 0.1f);

        var rel_diffs = list.GetRemove();
        Debug.Log("level reldiff pattern: " + rel_diffs);

        var level_reltargets = new List<int>();
        level_reltargets.Add(int.Parse(rel_diffs[0].ToString()));
        level_reltargets.Add(int.Parse(rel_diffs[1].ToString()));
        level_reltargets.Add(int.Parse(rel_diffs[2].ToString()));

        return level_reltargets;
    }

    protected LevelData AddLevelNode(string level_name)
    {
        // Unknown level names give null. New levels start LOCKED with a random map flip, at the
        // stage's index and cp's difficulty.
        if (!SDBase<SD_Level>.Has(level_name))
        {
            return null;
        }

        var sd_level = SDBase<SD_Level>.dic[level_name];
        var l = sd_level.GenLevelDataObj();
        l.cpscript = cp;
        l.Create(sd_level.name, sd_stage, sd_stage.index, cp.diff_ind, MapFlipStrategy.RANDOM);
        l.state = LevelDataState.LOCKED;

        return l;
    }


    internal WeightedList<SD_Mutation> GetMutationPool(MUTATION_TYPE type)
    {
        // Only mutations of the requested type with positive weight enter the pool, each weighted
        // by its own weight.
        WeightedList<SD_Mutation> ret = new WeightedList<SD_Mutation>();
        foreach (SD_Mutation sd in SDBase<SD_Mutation>.dic.Values)
        {
            if (sd.type == type && sd.weight > 0)
                ret.Add(sd, sd.weight);
        }

        return ret;
    }

    internal virtual bool CanSaveCP()
    {
        return true;
    }
}

/// <summary>
/// 最基本流程，没有阶段选择
/// </summary>
public class ChapterLogic_LINEAR : ChapterLogic
{
    /// <summary>
    /// Every level except the last gets a default HERO_TECH reward; with 5 levels, indices 0 to 3
    /// get one. On difficulty index 2 each level also gets one random BAD mutation. Only the first
    /// level starts unlocked.
    /// </summary>
    public override void OnInit()
    {
        base.OnInit();

        levels = new List<LevelData>();
        for (var i = 0; i < sd_chapter.levels.Count; i++)
        {
            var level = sd_chapter.levels[i];
            var l = AddLevelNode(level);
            levels.Add(l);

            if (i < sd_chapter.levels.Count - 1)
            {
                l.level_reward = new Item(Item.ResType.HERO_TECH);
                l.level_reward.SetAsDefaultNumber();
                l.level_reward.source = Item.SourceType.FIXED_LEVEL_REWARD;
            }

            //Randomly define mutation
            if (cp.diff_ind == 2)
            {
                var mute = GetMutationPool(MUTATION_TYPE.BAD).Get();
                l.mutation_terms.Add(new MutationTerm(mute));
            }
        }

        levels[0].state = LevelDataState.NORMAL;
    }

    public override bool IsCPCompleted()
    {
        return level_completed >= sd_chapter.levels.Count;
    }

    /// <summary>
    /// Assumes levels are finished in order: the count rises by one and the level at that index is
    /// unlocked, so finishing level 0 of 3 makes level 1 NORMAL. Levels from outside this chapter
    /// are ignored.
    /// </summary>
    public override void OnLevelComplete(LevelData level)
    {
        base.OnLevelComplete(level);

        if (!levels.Contains(level))
        {
            return;
        }

        level.state = LevelDataState.COMPLETED;
        cp.state = STG_CP_STATE.NORMAL;
        this.level_completed++;

        if (this.level_completed < levels.Count)
        {
            levels[this.level_completed].state = LevelDataState.NORMAL;
            cp.last_played_date = DateTime.Now.ToLocalTime().ToString("g");
        }
    }

    public override int GetTotalLevelNum()
    {
        return 5;
    }

    public override LevelData GetNextLevel()
    {
        if (this.level_completed >= this.levels.Count)
        {
            return null;
        }

        return this.levels[this.level_completed];
    }
}

/// <summary>
/// 最基本流程，没有阶段选择 , useing for tutorial
/// </summary>
public class ChapterLogic_LINEAR_TUT : ChapterLogic
{
    public override bool ShowGHP()
    {
        return false;
    }

    /// <summary>
    /// Level states come from the global tutorial count; with 2 of 4 completed, levels 0 and 1 are
    /// COMPLETED_TUT, level 2 is NORMAL and level 3 is LOCKED.
    /// </summary>
    public override void OnInit()
    {
        base.OnInit();

        levels = new List<LevelData>();
        foreach (var level in sd_chapter.levels)
        {
            var l = AddLevelNode(level);
            levels.Add(l);
        }

        var tut_completed_levels = SingletonCMN<GlobalObject>.self.main.tut_completed_levels;
        for (var i = 0; i < levels.Count; i++)
        {
            if (i < tut_completed_levels)
            {
                levels[i].state = LevelDataState.COMPLETED_TUT;
            }
            else if (i == tut_completed_levels)
            {
                levels[i].state = LevelDataState.NORMAL;
            }
            else
            {
                levels[i].state = LevelDataState.LOCKED;
            }
        }

        level_completed = tut_completed_levels;
    }

    public override bool IsCPCompleted()
    {
        return level_completed >= sd_chapter.levels.Count;
    }

    public override void OnLevelComplete(LevelData level)
    {
        base.OnLevelComplete(level);

        if (!levels.Contains(level))
        {
            return;
        }

        level.state = LevelDataState.COMPLETED_TUT;
        cp.state = STG_CP_STATE.NORMAL;

        //Update logic comp level
        level_completed = 0;
        // Recounting COMPLETED_TUT states, rather than incrementing, keeps the count right when a
        // level is replayed.
        for (var i = 0; i < levels.Count; i++)
        {
            if (levels[i].state == LevelDataState.COMPLETED_TUT)
            {
                level_completed++;
            }
        }

        if (this.level_completed < levels.Count)
        {
            levels[this.level_completed].state = LevelDataState.NORMAL;
        }


        //Update cp comp level
        SingletonCMN<GlobalObject>.self.main.tut_completed_levels = level_completed;
        // The recount is written to the global tutorial progress and saved at once; this subclass
        // also reports CanSaveCP as false.
        SingletonCMN<GlobalObject>.self.Save_Main();

        SingletonCMN<TAManager>.self.UpdateUserTutorialProgress();
    }

    internal override bool CanSaveCP()
    {
        return false;
    }

    public override int GetTotalLevelNum()
    {
        return 2;
    }

    public override LevelData GetNextLevel()
    {
        if (this.level_completed >= this.levels.Count)
        {
            return null;
        }

        return this.levels[this.level_completed];
    }
}
