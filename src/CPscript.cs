/*
 * Keeps the state of one run through a chapter: chapter logic, hero data, difficulty, a clamped
 * GHP pool, acquired techs and the last-played time. It writes all of this to a DynOb and reads it
 * back. Init or LoadOb must run first, since every other method uses heroData and cp_logic.
 * Rewards go through RedeamRewardWithUI, which turns random reward kinds into fixed ones and opens
 * a window, and through AcquireReward, which applies the chosen item. The file also holds small
 * save and configuration types used around it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CPScript : ISaveData {
    // 实例化 CP_DATA，公共的，无论是否为重复打，只使用一个实例
    [DontSave]
    public CP_DATA cp_data = new CP_DATA();
    
    // 当前章节的独有数据，是本地存档的唯一来源
    [MustSave] public ChapterLogic cp_logic;             // cp的运算核心

    [MustSave] public int diff_ind;                     // CP角色的难度指标   

    [MustSave] public STG_CP_STATE state;                // CP状态

    [MustSave]
    public CP_HeroData heroData; // 解耦，CP时的英雄数据
    
    [MustSave]
    public float ghp_max; // 当前积攒的暗物质Gx最大值
    
    [MustSave]
    public float ghp_cur; // 当前积攒的暗物质数量

    [MustSave]
    public string last_played_date;

    /// <summary>
    /// Techs are saved by their SD_Tech names, not by state, so LoadOb can rebuild them from static
    /// data. sd_chapter is stored beside cp_logic because loading needs it to choose the logic
    /// class.
    /// </summary>
    public DynOb SaveOb() {
        DynOb ob = new DynOb();
        
        ob.SetKey("cp_logic", cp_logic.OnSave());
        ob.SetKey("sd_chapter", cp_logic.sd_chapter.name);
        
        ob.SetKey("diff_ind", diff_ind);
        ob.SetKey("state", state);
        
        ob.SetKey("heroData", heroData.SaveOb());
        
        var l = new List<object>();
        foreach (var t in hero_techs) {
            l.Add(t.sd.name);
        }
        ob.SetKey("techs", l);
        ob.SetKey("ghp_max", ghp_max);
        ob.SetKey("ghp_cur", ghp_cur);

        ob.SetKey("last_played_date", last_played_date);

        return ob;
    }

    public void LoadOb(DynOb ob) {
        
        // If the chapter name is missing or unknown, loading stops here and every other field
        // keeps its current value.
        string csd = ob.GetKey_String("sd_chapter", "");
        if (!SDBase<SD_Chapter>.Has(csd)) {
            return;
        }
        cp_logic = SDBase<SD_Chapter>.dic[csd].GetLogicObject();
        // The back-reference is set before OnLoad, so the logic can reach this object while it
        // restores itself.
        cp_logic.cp = this;
        cp_logic.OnLoad(ob.GetKey_Obj("cp_logic"));

        diff_ind = ob.GetKey_Int("diff_ind");
        state = ob.GetKey_Enum<STG_CP_STATE>("state", STG_CP_STATE.NORMAL);
        
        // heroData must exist before the techs below, because each HeroTech is built against it.
        heroData = new CP_HeroData();
        heroData.LoadOb(ob.GetKey_Obj("heroData"));
        
        // Tech names with no matching SD_Tech are dropped without error.
        hero_techs.Clear();
        foreach (string sd in ob.GetKey_List("techs")) {
            if (SDBase<SD_Tech>.Has(sd)) {
                hero_techs.Add(new HeroTech(SDBase<SD_Tech>.dic[sd], heroData));
            }
        }
        
        ghp_max = ob.GetKey_Int("ghp_max");
        ghp_cur = ob.GetKey_Int("ghp_cur");

        last_played_date = ob.GetKey_String("last_played_date", "");

        // RebuildTech comes last: it resets the hero commands and then applies every loaded tech
        // again.
        cp_data.Create(heroData.sd_hero);
        RebuildTech();
    }

    // 测试关卡的数据，请在代码中另外赋值，保存数据中一律不具备此数据
    public CPScript InitAsTest() {
        Init(SDBase<SD_Hero>.dic["HARDCORE"], SDBase<SD_Chapter>.dic["BARREN"]);
        return this;
    }
    
    // _diff: 0 - 最简单，1 - 正常，2 - 最难
    public virtual void Init(SD_Hero _hero, SD_Chapter _chapter, int diffF0 = 0) {
        cp_data.Create(_hero);
        
        heroData = new CP_HeroData();
        heroData.sd_hero = _hero;
        heroData.InitCMDs();
        
        cp_logic = _chapter.GetLogicObject();
        cp_logic.cp = this;
        cp_logic.OnInit();

        state = STG_CP_STATE.INIT;
        diff_ind = diffF0;

        switch (diff_ind) {
            case 0:
                ghp_max = 1500;
                break;
            case 1:
                ghp_max = 1200;
                break;
            case 2:
                ghp_max = 1000;
                break;
        }

        ghp_cur = ghp_max;

        // The "g" format gives the general short date and short time for the current culture.
        last_played_date = DateTime.Now.ToLocalTime().ToString("g");
    }

    /// <summary>
    /// Clears effects from the shared EffectHost and hero commands. It does not reset saved fields.
    /// </summary>
    public void Destroy() {
        effect_host.ClearAllEffects();
        
        heroData.DestroyHeroCmds();
    }
    
    public virtual void Continue() {
        SceneManager.LoadScene("CPMENU");
    }
    
    /// <summary>
    /// state becomes CP_WIN only when the logic reports the chapter as complete. Otherwise state is
    /// left as it is.
    /// </summary>
    public void CompleteLevel(LevelData level) {
        cp_logic.OnLevelComplete(level);

        if (cp_logic.IsCPCompleted()) {
            state = STG_CP_STATE.CP_WIN;
        }
    }

    // GHP操作
    public void AddGHP(int va) {
        ghp_cur += va;
        if (ghp_cur > ghp_max)
            ghp_cur = ghp_max;
        if (ghp_cur < 0)
            ghp_cur = 0;
    }
    
    /// <summary>
    /// 各种支撑点奖励包，只需要设定好RewardData就好，剩下的管理都交给这个函数去做吧
    /// </summary>
    /// <param name="item">奖励包</param>
    /// <param name="callback">最好是SD_Level.OnLevelComplete</param>
    public void RedeamRewardWithUI(Item item, Action callback = null) {
        // Whenever no window is opened, the callback runs at once, so the caller's flow always
        // continues.
        if (item == null) {
            callback?.Invoke();
            return;
        }
        switch (item.res_type) {
            // Random reward kinds are turned into their fixed kind and handled again by recursion,
            // so only the fixed cases open a window.
            case Item.ResType.RD_CMD_ITEM: { // 立即重算你的CMD
                var nit = new Item(Item.ResType.FIXED_CMD_ITEM);
                nit.sd_cmd = ConstData.GenCmdItemCmd();
                RedeamRewardWithUI(nit, callback);
                break;
            }
            case Item.ResType.FIXED_CMD_ITEM: { // 打开固定天赋CMD的界面
                var wnd = SingletonCMN<UI_Manager>.self.GetWindow<POP_REWARD_SINGLE>("POP_REWARD_SINGLE");
                wnd.Show(item, callback);
                break;
            }
            case Item.ResType.CMD_ITEM: {
                var list = ConstData.GenCmdItemsAsReward(3);
                // The empty check comes before any window opens. With no candidates, the callback
                // runs and no window appears.
                if (list.Count <= 0) {
                    callback?.Invoke();
                    return;
                }
                var wnd = SingletonCMN<UI_Manager>.self.GetWindow<POP_TECH_SEL>("POP_TECH_SEL");
                wnd.Show(list, callback);
                break;
            }
            case Item.ResType.GHP: {
                var wnd = SingletonCMN<UI_Manager>.self.GetWindow<POP_REWARD_GHP>("POP_REWARD_GHP");
                wnd.Show(item.num, callback);
                break;
            }
            case Item.ResType.METAL_CMD_REWARD: {
                var newi = new Item(Item.ResType.FIXED_CMD_ITEM);
                newi.sd_cmd = SDBase<SD_Cmd>.dic["S_METAL_PACK_HUGE"];
                newi.SetAsDefaultNumber();
                RedeamRewardWithUI(newi, callback);
                break;
            }
            case Item.ResType.RD_HERO_TECH: {
                var nit = new Item(Item.ResType.FIXED_HERO_TECH);
                nit.sd_tech = ConstData.GenTech(1, CPMENU.cpscript)[0];
                RedeamRewardWithUI(nit, callback);
                break;
            }
            case Item.ResType.FIXED_HERO_TECH: {
                var wnd = SingletonCMN<UI_Manager>.self.GetWindow<POP_REWARD_SINGLE>("POP_REWARD_SINGLE");
                wnd.Show(item, callback);
                // This is a reference comparison. Only the exact item object that is the current
                // level's reward is tracked as FIXED; any other item counts as REWARD.
                if (item == cp_logic.cur_level.level_reward) {
                    SingletonCMN<TAManager>.self.TechReward(TAManager.TECH_GET_ACTION.FIXED, item.sd_tech);
                }
                else {
                    SingletonCMN<TAManager>.self.TechReward(TAManager.TECH_GET_ACTION.REWARD, item.sd_tech);
                }
                break;
            }
            case Item.ResType.HERO_TECH: {
                var list = ConstData.GenTech(3, CPMENU.cpscript);
                if (list.Count <= 0) {
                    callback?.Invoke();
                    return;
                }
                var wnd = SingletonCMN<UI_Manager>.self.GetWindow<POP_TECH_SEL>("POP_TECH_SEL");
                wnd.Show(list, callback);
                break;
            }
            case Item.ResType.HERO_TECH2: {
                // Same as HERO_TECH, except the extra argument 2 is passed to GenTech.
                var list = ConstData.GenTech(3, CPMENU.cpscript, 2);
                if (list.Count <= 0) {
                    callback?.Invoke();
                    return;
                }
                var wnd = SingletonCMN<UI_Manager>.self.GetWindow<POP_TECH_SEL>("POP_TECH_SEL");
                wnd.Show(list, callback);
                break;
            }
            default:
                callback?.Invoke();
                break;
        }
    }
    
    /// <summary>
    ///  领取奖励，由UI角度回调
    /// </summary>
    /// <param name="item"></param>
    public void AcquireReward(Item item) {
        if (item == null)
            return;
        // Only GHP, FIXED_HERO_TECH and FIXED_CMD_ITEM change state. Other kinds are ignored, so
        // random kinds must first be resolved through RedeamRewardWithUI.
        switch (item.res_type) {
            case Item.ResType.GHP: {
                AddGHP(item.num);
                break;
            }
            case Item.ResType.FIXED_HERO_TECH: {
                AddTech(item.sd_tech);
                break;
            }
            case Item.ResType.FIXED_CMD_ITEM: {
                var eqcmd = EqCmd.CreateFromEqSD(item.sd_cmd, CmdPurpose.ITEM_COMMON);
                heroData.AddCmdByCategory(eqcmd, CMD_CATEGORY.ITEM);
                break;
            }
        }
    }

    public void OnCPComplete() {
        if (state == STG_CP_STATE.CP_WIN) {
            SingletonCMN<GlobalEvent>.self.CP_WIN?.Invoke(this);
            SingletonCMN<GlobalObject>.self.AcquireData_CHAPTER(cp_logic.sd_chapter.name).OnChapterComplete(diff_ind);
            SingletonCMN<GlobalObject>.self.AcquireData_Hero(heroData.sd_hero.name).OnHeroCompleteCP(cp_logic.sd_chapter);
            SingletonCMN<TAManager>.self.ChapterOp(TAManager.CHAPTER_ACTION.COMPLETE, this);
        }
        else {
            // For a run that was not won, GHP left above zero is reported as giving up, and zero
            // is reported as failure. CP_FAIL fires in both cases.
            if (ghp_cur > 0) {
                SingletonCMN<TAManager>.self.ChapterOp(TAManager.CHAPTER_ACTION.GIVE_UP, this);
            }
            else {
                SingletonCMN<TAManager>.self.ChapterOp(TAManager.CHAPTER_ACTION.FAILURE, this);    
            }
            SingletonCMN<GlobalEvent>.self.CP_FAIL?.Invoke(this);
        }
        // CP_END fires after the win or fail handling, on every path.
        SingletonCMN<GlobalEvent>.self.CP_END?.Invoke(this); // 保留，以后可能用得到
    }
    
    public bool HasEqItem(SD_Cmd item_sd) {
        foreach (var eqcmd in heroData.eq_item) {
            // Matches by SD_Cmd reference, checking only the item slots of heroData.
            if (eqcmd.sd == item_sd)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Kept sorted by Sort_Tech in AddTech, so rebuilding applies techs in order of function_type.
    /// </summary>
    [MustSave]
    public List<HeroTech> hero_techs = new List<HeroTech>();

    public void RebuildTech() {
        // Resetting the commands first lets each tech apply to a clean base, so effects are not
        // stacked twice.
        heroData.InitCMDs();
        foreach (var tech in hero_techs) {
            tech.Activate();
        }
    }

    public TECH_CHECK_RESULT CheckTech(SD_Tech tech) {
        // The hero check runs first. An empty tech.hero means the tech fits any hero.
        if (!string.IsNullOrEmpty(tech.hero) && heroData.sd_hero.name != tech.hero) {
            return TECH_CHECK_RESULT.HERO_NOT_MATCH;
        }
        foreach (var htech in hero_techs) {
            // A unique clash is reported before an exact repeat, so a tech that clashes with
            // itself returns UNIQUE_CONFLICT. An empty unique_id on the owned tech never clashes.
            if (!string.IsNullOrEmpty(htech.sd.unique_id) && htech.sd.unique_id == tech.unique_id) {
                return TECH_CHECK_RESULT.UNIQUE_CONFLICT;
            }
            if (htech.sd == tech) {
                return TECH_CHECK_RESULT.TECH_REPEAT;
            }
        }

        return TECH_CHECK_RESULT.OK;
    }
    
    /// <summary>
    /// Does not call CheckTech. Callers that need its rules must check first.
    /// </summary>
    public void AddTech(SD_Tech tech, bool rebuild = true) {
        var ntech = new HeroTech(tech, heroData);
        // 如果有unique 需要顶替掉相同功能的技能
        if (!string.IsNullOrEmpty(tech.unique_id)) {
            // Scans from the end and removes at most one owned tech with the same unique_id, then
            // stops.
            for(int i = hero_techs.Count -1; i >=0; --i) {
                if (hero_techs[i].sd.unique_id == tech.unique_id) {
                    hero_techs.RemoveAt(i);
                    break;
                }
            }
        }
        hero_techs.Add(ntech);
        // List.Sort is not stable, so techs with equal function_type may change their relative
        // order.
        hero_techs.Sort(Sort_Tech);
        SingletonCMN<GlobalObject>.self.AcquireData_Hero(heroData.sd_hero.name).OnGetTech(tech);
        
        if (rebuild) {
            RebuildTech();
        }
        else {
            // Without a rebuild, only the new tech is activated. The commands are not reset.
            ntech.Activate();
        }
    }

    public void RemoveTech(HeroTech tech) {
        hero_techs.Remove(tech);
        RebuildTech();
    }

    /// <summary>
    /// Orders techs by the integer value of function_type in ascending order. For example, 0 sorts
    /// before 2, and equal values compare as 0.
    /// </summary>
    int Sort_Tech(HeroTech left, HeroTech right) {
        int i_left = (int)left.sd.function_type;
        int i_right = (int)right.sd.function_type;
        if (i_left < i_right) {
            return -1;
        } else if (i_left > i_right) {
            return 1;
        } else {
            return 0;
        }
    }
    
    // 生效效果列表
    // 实例化用于处理词条事件的 EffectHost，公共的，无论是否为重复打，只使用一个实例
    [DontSave]
    public EffectHost effect_host = new EffectHost();
}

public class MutationTerm {
    [MustSave]
    public SD_Mutation sd_mutation;

    public MutationTerm(){}

    public MutationTerm(SD_Mutation mutation) {
        this.sd_mutation = mutation;
    }

    public DynOb SaveOb() {
        DynOb ob = new DynOb();
        // Stores only the SD_Mutation name. LoadOb looks it up again.
        ob.SetKey("mutation", this.sd_mutation.name);
        return ob;
    }

    public void LoadOb(DynOb ob) {
        var tmp_name = ob.GetKey_String("mutation","");
        // An unknown or missing name leaves sd_mutation as it was.
        if (SDBase<SD_Mutation>.Has(tmp_name)) {
            this.sd_mutation = SDBase<SD_Mutation>.dic[tmp_name];
        }
    }
}

public class EventData : ISaveData {
    /// <summary>
    /// Both members are explicit interface implementations, so they can only be reached through
    /// ISaveData, and both throw.
    /// </summary>
    void ISaveData.LoadOb(DynOb ob) {
        throw new NotSupportedException();
    }

    DynOb ISaveData.SaveOb() {
        throw new NotSupportedException();
    }
}

/// <summary>
/// A plain data holder for setting up one level. relative_diff starts at 0, and fixed_units starts
/// as an empty list.
/// </summary>
public class LevelConfigeration {
    public int cp_diff;
    public SD_Stage stage;
    public SD_Level sd_level;

    public string map_name;
    public MapFlipStrategy map_flip;

    public int relative_diff = 0;
    
    public List<string> fixed_units = new List<string>();
}
