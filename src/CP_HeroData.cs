/*
 * Holds one hero's command loadout: skill, troop, building, tech and item EqCmd lists, plus
 * dic_cmd, a lookup from command name to command. InitCMDs rebuilds the skill, troop and building
 * lists from the hero's preset command lists and then creates the leader command. Only the hero
 * name and the items are saved and loaded. CloneFrom deep-copies another instance, and RefCMDToSTG
 * assigns the lookup and lists to the running STG. RemoveEquipped, AddCmdByCategory and ReplaceCMD
 * each edit the lists and the lookup together.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CP_HeroData : ISaveData
{
    /// <summary>
    /// Saved by its name and resolved again through SDBase&lt;SD_Hero&gt;.dic in LoadOb.
    /// </summary>
    [MustSave]
    public SD_Hero sd_hero;

    //recording all deployed cmds
    [DontSave]
    public Dictionary<string, EqCmd> dic_cmd = new Dictionary<string, EqCmd>();


    //recording deployed activate cmds.
    [DontSave]
    public List<EqCmd> eq_skill = new List<EqCmd>();
    [DontSave]
    public List<EqCmd> eq_troop = new List<EqCmd>();
    [DontSave]
    public List<EqCmd> eq_bd = new List<EqCmd>();
    [DontSave]
    public List<EqCmd> eq_tech = new List<EqCmd>();

    /// <summary>
    /// The only command list that is persisted. A null slot is written as null at save time, but
    /// LoadOb drops it.
    /// </summary>
    [MustSave]
    public List<EqCmd> eq_item = new List<EqCmd>();

    /// <summary>
    /// Slot cap checked by CanEquipItem and by the item branch of AddCmdByCategory.
    /// </summary>
    [DontSave]
    public const int MAX_ITEM_NUM = 9;

    /// <summary>
    /// 这里只是一个记录当前英雄考虑到需要记录的所有cmd，
    /// 还有一个技能用来手动添加cmd，用于游戏过程中购买和拾取
    /// </summary>
    public List<EqCmd> all_cmds
    {
        // Builds a new list on every access, in the order skill, troop, building, tech, item. The
        // leader command is not included, so loops over it, such as DestroyCmdEffects, leave
        // cmd_hero_unit alone.
        get
        {
            List<EqCmd> ret = new List<EqCmd>();
            ret.AddRange(eq_skill);
            ret.AddRange(eq_troop);
            ret.AddRange(eq_bd);
            ret.AddRange(eq_tech);
            ret.AddRange(eq_item);
            return ret;
        }
    }
    /// <summary>
    /// The leader command, created by CreateHeroCmds from sd_hero.cmd_leader and kept outside the
    /// five lists.
    /// </summary>
    public EqCmd cmd_hero_unit;


    /// <summary>
    /// Writes only the hero name and the items. The other lists are rebuilt from presets by
    /// InitCMDs after loading. Null item entries are written as nulls, so the saved list keeps its
    /// length.
    /// </summary>
    public DynOb SaveOb()
    {
        DynOb ret = new DynOb();
        ret.SetKey("sd_hero", sd_hero.name);
        List<System.Object> list = new List<System.Object>();

        foreach (EqCmd cmd in eq_item)
        {
            if (cmd != null)
            {
                list.Add(cmd.SaveOb());
            }
            else
            {
                list.Add(null);
            }
        }
        ret.SetKey("eq_item", list);

        return ret;
    }


    public void LoadOb(DynOb ob)
    {
        string sd_name = ob.GetKey_String("sd_hero", "");
        // The hero is looked up directly by name with no existence check; a missing key reads as
        // the empty string.
        sd_hero = SDBase<SD_Hero>.dic[sd_name];
        eq_item = new List<EqCmd>();
        foreach (object cmd_ob in ob.GetKey_List("eq_item"))
        {
            // Null entries are skipped, so saved slots compact into a shorter list.
            if (cmd_ob != null)
            {
                EqCmd cmd = EqCmd.Load(cmd_ob as DynOb);
                eq_item.Add(cmd);
            }
        }
        // Runs after eq_item is refilled because InitCMDs destroys every command not in eq_item
        // and rebuilds the rest.
        InitCMDs();

    }
    /// <summary>
    /// 计算了冷却次数，充能，冷却时间等信息，但是未计算使用计次数
    /// </summary>
    /// <param name="source"></param>
    public void CloneFrom(CP_HeroData source, bool clean_old = true)
    {
        sd_hero = source.sd_hero;

        cmd_hero_unit = null;

        dic_cmd.Clear();
        eq_skill.Clear();
        eq_bd.Clear();
        eq_troop.Clear();
        eq_tech.Clear();
        eq_item.Clear();
        Dictionary<EqCmd, string> dic = new Dictionary<EqCmd, string>();
        foreach (var pair in source.dic_cmd)
        {
            dic.Add(pair.Value, pair.Key);
        }
        foreach (EqCmd cmd in source.eq_skill)
        {
            EqCmd to_add = cmd.CreateClone();
            eq_skill.Add(to_add);
            if (dic.ContainsKey(cmd))
            {
                dic_cmd.Add(dic[cmd], to_add);
            }
        }
        foreach (EqCmd cmd in source.eq_bd)
        {
            EqCmd to_add = cmd.CreateClone();
            eq_bd.Add(to_add);
            if (dic.ContainsKey(cmd))
            {
                dic_cmd.Add(dic[cmd], to_add);
            }
        }
        foreach (EqCmd cmd in source.eq_troop)
        {
            EqCmd to_add = cmd.CreateClone();
            eq_troop.Add(to_add);
            if (dic.ContainsKey(cmd))
            {
                dic_cmd.Add(dic[cmd], to_add);
            }
        }
        foreach (EqCmd cmd in source.eq_item)
        {
            EqCmd to_add = cmd.CreateClone();
            eq_item.Add(to_add);
            if (dic.ContainsKey(cmd))
            {
                dic_cmd.Add(dic[cmd], to_add);
            }
        }

        //clone tech
        foreach (EqCmd cmd in source.eq_tech)
        {
            EqCmd to_add = cmd.CreateClone();
            eq_tech.Add(to_add);
            if (dic.ContainsKey(cmd))
            {
                dic_cmd.Add(dic[cmd], to_add);
            }
        }

        //clone hero cmd
        cmd_hero_unit = source.cmd_hero_unit.CreateClone();
        dic_cmd.Add(cmd_hero_unit.sd.name, cmd_hero_unit);

        // With clean_old, Destroy is called on the source's list commands only after cloning, so
        // the clones already hold what they copied. The source's leader command is not destroyed
        // because all_cmds excludes it.
        if (clean_old)
        {
            source.DestroyCmdEffects();
        }
    }


    /// <summary>
    /// 根据自身数据构建
    /// </summary>
    public void InitCMDs()
    {
        // Filtering against eq_item keeps items alive. The leader command is destroyed separately,
        // by DestroyHeroCmds inside CreateHeroCmds.
        foreach (EqCmd cmd in all_cmds.Where(c => !eq_item.Contains(c)))
        {
            cmd.Destroy();
        }
        eq_skill.Clear();
        eq_bd.Clear();
        eq_troop.Clear();
        eq_tech.Clear();

        dic_cmd.Clear();


        //技能
        foreach (SD_Cmd cmd in SDBase<SD_Cmd_List>.dic[sd_hero.preset_skill].Get_SD_CMDs())
        {
            EqCmd eq = EqCmd.CreateFromEqSD(cmd, CmdPurpose.HERO_MAIN);
            eq_skill.Add(eq);
            // A name repeated within or across the three presets makes dic_cmd.Add throw.
            dic_cmd.Add(cmd.name, eq);
        }
        //兵种
        foreach (SD_Cmd cmd in SDBase<SD_Cmd_List>.dic[sd_hero.preset_troop].Get_SD_CMDs())
        {
            EqCmd eq = EqCmd.CreateFromEqSD(cmd, CmdPurpose.HERO_MAIN);
            eq_troop.Add(eq);

            dic_cmd.Add(cmd.name, eq);
        }
        //建筑
        foreach (SD_Cmd cmd in SDBase<SD_Cmd_List>.dic[sd_hero.preset_bd].Get_SD_CMDs())
        {
            EqCmd eq = EqCmd.CreateFromEqSD(cmd, CmdPurpose.HERO_MAIN);
            eq_bd.Add(eq);
            dic_cmd.Add(cmd.name, eq);
        }

        // Runs after dic_cmd.Clear, so the leader key is free when CreateHeroCmds adds it.
        CreateHeroCmds();


    }

    /// <summary>
    /// Because the || chain stops at the first true, this removes only the first occurrence from
    /// the first list that holds cmd. It then drops the command's button when STG.self exists,
    /// optionally deletes every key mapping to the command, and calls OnEnd. If no list held cmd,
    /// it returns false and does nothing else.
    /// </summary>
    public bool RemoveEquipped(EqCmd cmd, bool delete_key = true)
    {
        bool ret = false;
        if (eq_skill.Remove(cmd) || eq_bd.Remove(cmd) || eq_troop.Remove(cmd) || eq_item.Remove(cmd) || eq_tech.Remove(cmd))
        {
            ret = true;
        }
        if (ret && STG.self != null)
        {
            STG.self.RemoveCmdBtn(cmd);
        }
        if (delete_key && ret)
        {
            // Keys are collected first because a Dictionary cannot be modified while it is being
            // enumerated.
            List<string> to_remove = new List<string>();
            foreach (var p in dic_cmd)
            {
                if (p.Value == cmd)
                {
                    to_remove.Add(p.Key);
                }
            }
            foreach (string s in to_remove)
            {
                dic_cmd.Remove(s);
            }
        }

        if (ret)
        {
            cmd.OnEnd();
        }
        return ret;
    }

    /// <summary>
    /// Returns true while fewer than MAX_ITEM_NUM items are held. It also returns true when full if
    /// an item with the same sd exists, because AddCmdByCategory stacks onto that item instead of
    /// using a slot. Example: 9 items held, none matching, gives false.
    /// </summary>
    public bool CanEquipItem(SD_Cmd sd_cmd)
    {
        if (eq_item.Count < MAX_ITEM_NUM)
        {
            return true;
        }
        foreach (EqCmd e in eq_item)
        {
            if (e.sd == sd_cmd)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// 这个函数可以添加cmd到对应队列里面去，并且自动的将key和eq加到dic里面，可能会出问题
    /// </summary>
    /// <param name="eq"></param>
    /// <param name="cate"></param>
    public bool AddCmdByCategory(EqCmd eq, CMD_CATEGORY cate = CMD_CATEGORY.SKILL)
    {
        switch (cate)
        {
            case CMD_CATEGORY.SKILL:
                eq_skill.Add(eq);
                dic_cmd.Add(eq.sd.name, eq);
                break;
            case CMD_CATEGORY.TROOP:
                eq_troop.Add(eq);
                dic_cmd.Add(eq.sd.name, eq);
                break;
            case CMD_CATEGORY.BD:
                eq_bd.Add(eq);
                dic_cmd.Add(eq.sd.name, eq);
                break;
            case CMD_CATEGORY.ITEM:
                bool add_ = false;

                // The first equipped item with the same sd absorbs the incoming one.
                foreach (EqCmd ei in eq_item)
                {
                    if (ei.sd == eq.sd)
                    {
                        add_ = true;
                        // On a stack, the event is raised with the existing item, not the incoming
                        // one.
                        SingletonCMN<GlobalEvent>.self.EVENT_GET_ITEM?.Invoke(ei);
                        // If the item counts uses and is below its maximum, the newcomer's
                        // remaining uses are added. Otherwise, if the item has a charger, its
                        // cur_cd is set to 100.
                        if(ei.use_use_times && !ei.use_times_manager.IsMax())
                        {
                            ei.use_times_manager.AddUses(eq.use_times_manager.uses_left);
                        }
                        else if(ei.charger != null)
                        {
                            ei.charger.cur_cd = 100f;
                        }

                        // Independently of the branch above, capacity items also gain the
                        // newcomer's full maximum capacity.
                        if (ei.sd.use_capacity)
                        {
                            ei.capacity.AddCapacity(eq.capacity.value_max.value);
                        }
                        break;
                    }
                }
                if (!add_)
                {
                    // The event is raised before the slot check, so it fires even when the item is
                    // then rejected because all slots are full.
                    SingletonCMN<GlobalEvent>.self.EVENT_GET_ITEM?.Invoke(eq);
                    if (eq_item.Count >= MAX_ITEM_NUM)
                    {
                        return false;
                    }
                    eq_item.Add(eq);
                }
                else
                {
                    // A stacked item returns here, so the incoming eq is neither listed nor given
                    // OnGameStart.
                    return true;
                }


                //有些道具是可以累加的，所以不加到dic里面
                break;
            case CMD_CATEGORY.TECH_PS:
                eq_tech.Add(eq);
                dic_cmd.Add(eq.sd.name, eq);
                break;



        }
        // OnGameStart is called here only when the game state is START.
        if (STG.self != null && STG.self.game_state == GameState.START)
        {
            eq.OnGameStart();
        }
        return true;
    }

    /// <summary>
    /// Calls Destroy on each command in the five lists. The lists themselves and the leader command
    /// are left untouched.
    /// </summary>
    public void DestroyCmdEffects()
    {
        foreach (EqCmd cmd in all_cmds)
        {
            cmd.Destroy();
        }
    }

    /// <summary>
    /// 这个函数将所有操作列表的target替换为source，新的source的tag将指回自己
    /// </summary>
    /// <param name="target"></param>
    /// <param name="source"></param>
    public void ReplaceCMD(EqCmd target, EqCmd source)
    {
        List<EqCmd> ls = null;
        int index = -1;
        index = eq_skill.IndexOf(target);
        if (index != -1)
        {
            ls = eq_skill;
        }
        else
        {
            index = eq_bd.IndexOf(target);
            if (index != -1)
            {
                ls = eq_bd;
            }
            else
            {
                index = eq_troop.IndexOf(target);
                if (index != -1)
                {
                    ls = eq_troop;
                }
            }
        }

        if (ls == null)
        {
            Debug.LogError("搜寻不到目标指令，请检查替换是否正确");
            return;
        }
        ls.Remove(target);
        ls.Insert(index, source);

        foreach (var pair in dic_cmd)
        {
            if (pair.Value == target)
            {
                dic_cmd[pair.Key] = source;
                return;
            }
        }
    }



    /// <summary>
    /// 将当前hero data的指令列表之类的信息赋值到stg上
    /// </summary>
    public void RefCMDToSTG()
    {
        if (STG.self == null)
        {
            return;
        }
        STG.self.dic_cmd = dic_cmd;
        STG.self.eq_troop = eq_troop;
        STG.self.eq_skill = eq_skill;
        STG.self.eq_bd = eq_bd;
        STG.self.eq_item = eq_item;

        foreach (EqCmd eq in eq_tech)
        {
            if (!STG.self.eq_hide.Contains(eq))
            {
                STG.self.eq_hide.Add(eq);
            }
        }
    }

    //===============英雄===============
    public void CreateHeroCmds()
    {
        DestroyHeroCmds();
        cmd_hero_unit = EqCmd.CreateFromString(sd_hero.cmd_leader, CmdPurpose.HERO_LEADER);
        dic_cmd.Add(sd_hero.cmd_leader, cmd_hero_unit);
    }


    /// <summary>
    /// Removes the leader key and destroys cmd_hero_unit. The field keeps pointing at the destroyed
    /// command until CreateHeroCmds replaces it.
    /// </summary>
    public void DestroyHeroCmds()
    {
        dic_cmd.Remove(sd_hero.cmd_leader);

        if (cmd_hero_unit != null)
        {
            cmd_hero_unit.Destroy();
        }
    }

}
