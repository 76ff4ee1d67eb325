/*
 * A singleton hub of public delegate fields that game systems raise and subscribe to for campaign,
 * level, unit, command, hero, pickup, resource, hotkey and map events. Init gives most of them a
 * handler that only writes a debug line, so each raise of those shows up in the log and those
 * fields are never null once Init has run. Some fields get no such logger and stay null until a
 * system adds a handler. The ActionRef fields pass their arguments by ref, so a handler can change
 * values that the raising code reads afterward.
 */
using UnityEngine;
using UnityEngine.AI;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.Video;
using Newtonsoft.Json;
using DG.Tweening;
using RTSTools;


/// <summary>
/// These are public fields rather than C# events, so any code can invoke them directly or assign
/// them with =. An assignment replaces every existing handler, the Init logger included, so
/// subscribe with += and unsubscribe with -=.
/// </summary>
public class GlobalEvent : SingletonCMN<GlobalEvent>
{
    #region action列表

    //CP通关
    public Action<CPScript> CP_WIN;

    //CP失败
    public Action<CPScript> CP_FAIL;

    //CP结束(win或fail)
    public Action<CPScript> CP_END;
    //关卡准备阶段
    public Action EVNET_LEVEL_PREPARED;
    //关卡开始
    public Action EVENT_LEVEL_START;
    //关卡结束
    public Action EVENT_LEVEL_END;
    //关卡结束
    public Action<LevelData> LEVEL_WIN;
    public Action<LevelData> LEVEL_FAIL;
    #endregion

    /// <summary>
    /// Runs base.Init before adding the loggers. Using += on a null delegate simply creates a
    /// one-handler delegate, so no prior setup is needed, and handlers subscribed later are called
    /// after the logger in each multicast invoke.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        // CP_END gets no logger here and stays null until someone subscribes.
        CP_WIN += (CPScript cp) => { Debug.Log("GlobalEvent CP_COMPLETE"); };
        CP_FAIL += (CPScript cp) => { Debug.Log("GlobalEvent CP_FAIL"); };
        EVNET_LEVEL_PREPARED += delegate { Debug.Log("GlobalEvent EVENT_LEVEL_PREPARED"); };
        EVENT_LEVEL_START += delegate { Debug.Log("GlobalEvent EVENT_LEVEL_START"); };
        EVENT_LEVEL_END += delegate { Debug.Log("GlobalEvent EVENT_LEVEL_END"); };
        LEVEL_WIN += (LevelData cp) => { Debug.Log("GlobalEvent LEVEL_WIN"); };
        LEVEL_FAIL += (LevelData cp) => { Debug.Log("GlobalEvent LEVEL_FAIL"); };

        EVENT_TROOP_TRAINED_BY_EQ += (STG_Unit cp, EqCmd ob2) => { Debug.Log("GlobalEvent EVENT_TROOP_TRAINED_BY_EQ"); };

        // EVENT_UNIT_CREATE, EVENT_UNIT_DAMAGE and EVENT_UNIT_UNSTATION are not given loggers,
        // unlike the killed and died events.
        EVENT_UNIT_KILLED += (STG_Unit ob1, STG_Unit ob2) => { Debug.Log("GlobalEvent EVENT_UNIT_KILLED"); };
        EVENT_UNIT_DIED += (STG_Unit ob1) => { Debug.Log("GlobalEvent EVENT_UNIT_DIED"); };

        // The command add, remove, damage and effect events get no logger either.
        CMD_USE += (EqCmd cp) => { Debug.Log("GlobalEvent CMD_USE"); };

        EVENT_CMD_FORMAL_CAST += (EqCmd cp, Vector3 ob2) => { Debug.Log("GlobalEvent EVENT_CMD_FORMAL_CAST"); };
        EVENT_CMD_FORMAL_BUILD += (EqCmd cp, Inctor2 ob2) => { Debug.Log("GlobalEvent EVENT_CMD_FORMAL_BUILD"); };
        EVENT_CMD_FORMAL_TRAIN += (EqCmd cp, Vector3 ob2) => { Debug.Log("GlobalEvent EVENT_CMD_FORMAL_TRAIN"); };
        // Both parameters are declared ref to match the ActionRef shape. The body touches neither,
        // so the target position and usable result reach later handlers unchanged.
        EVENT_SKILL_CAST_BEFORE += (ref Vector3 ob2, ref EqCmd.CMDUsableResult res) => { Debug.Log("GlobalEvent EVENT_SKILL_CAST_BEFORE"); };

        // HERO_SKILL_SELECT, both veteran events and EVENT_HOTKEY_SET receive no default handler.
        HERO_LEVEL_UP += (string hero_name, int level) => { Debug.Log("GlobalEvent HERO_LEVEL_UP"); };
        EVENT_HERO_UNIT_SPAWN += (STG_Unit cp) => { Debug.Log("GlobalEvent EVENT_HERO_UNIT_SPAWN"); };

        PICK_UP_ITEM += (SD_Cmd ob, bool instant) => { Debug.Log("GlobalEvent PICK_UP_ITEM"); };

        EVENT_ATTACK_WAVE_START += (AttackWave wave) => { Debug.Log("AttackWave Start"); };
        EVENT_ATTACK_WAVE_END += (AttackWave wave) => { Debug.Log("AttackWave End"); };

        // Leaves tar_pos and result as given, so this default handler never blocks or redirects a
        // touch move.
        EVENT_TOUCH_MOVE_BEFORE += (ref Vector2 tar_pos, ref bool result) => { Debug.Log("Touch Move Trigger"); };

        EVENT_PICKABLE_GEN += (Pickable pickable) => { Debug.Log("GlobalEvent EVNET_PICKABLE_GEN"); };
        EVENT_BOX_DROP_PICKABLE += (Pickable pickable) => { Debug.Log("GlobalEvent EVENT_BOX_DROP_PICKABLE"); };

        EVENT_GET_ITEM += (EqCmd cmd) => { Debug.Log("GlobalEvent EVENT_GET_ITEM"); };

        ENTER_UI_MAIN += () => { Debug.Log("GlobalEvent ENTER_UI_MAIN"); };

        // The logged text reads HERO_UP rather than the field name, which matters when searching
        // logs.
        HERO_SKILL_UPGRADE += (string cp) => { Debug.Log("GlobalEvent HERO_UP"); };

        EVENT_NODE_CLEARED += (MapNode cp) => { Debug.Log("GlobalEvent EVENT_NODE_CLEARED"); };
        EVENT_NODE_LOST += (MapNode cp) => { Debug.Log("GlobalEvent EVENT_NODE_LOST"); };

        EVENT_LOSE_GHP += (STG_Unit cp) => { Debug.Log("GlobalEvent EVENT_LOSE_GHP"); };
    }

    #region STG事件
    //作战单位创建
    public Action<STG_Unit> EVENT_UNIT_CREATE;
    //单位被菜单命令训练(训练显示出来标记为单位被训练像触发export_value事件之类) 
    public Action<STG_Unit, EqCmd> EVENT_TROOP_TRAINED_BY_EQ;
    //单位受到攻击时会触发(受到攻击后立刻触发)
    public ActionRef<STG_Unit, STG_Unit, float> EVENT_UNIT_DAMAGE;
    //单位杀死另一个单位(unit死亡后)
    public Action<STG_Unit, STG_Unit> EVENT_UNIT_KILLED;
    //单位死亡时会触发
    public Action<STG_Unit> EVENT_UNIT_DIED;
    //单位进入游离态
    public Action<STG_Unit> EVENT_UNIT_UNSTATION;


    //作战指令被使用(指令冷却开始倒计时)
    public Action<EqCmd> CMD_USE;
    //技能指令被释放，位置确定时( 这里的give_up判定，是技能指令的一次function执行失败,如操作目标不符合预期的对象，或者"这种情况下"技能指令不起效 )
    public Action<EqCmd, Vector3> EVENT_CMD_FORMAL_CAST;
    //建造指令被释放，位置确定时( 这里的give_up判定，是技能指令的一次function执行失败,如操作目标不符合预期的对象，或者"这种情况下"技能指令不起效 )
    public Action<EqCmd, Inctor2> EVENT_CMD_FORMAL_BUILD;
    //训练指令被释放，位置确定时( 这里的give_up判定，是技能指令的一次function执行失败,如操作目标不符合预期的对象，或者"这种情况下"技能指令不起效 )
    public Action<EqCmd, Vector3> EVENT_CMD_FORMAL_TRAIN;

    //单位指令被移除
    public Action<EqCmd> EVENT_CMD_REMOVE;
    //单位指令被添加
    public Action<EqCmd> EVENT_CMD_ADD;
    //指令造成伤害时(如散射等，每次造成的伤害)
    public Action<EqCmd, STG_Unit, float> EVENT_CMD_DAMAGE;
    //指令带来效果时(如士兵被附加某个状态之类)
    public Action<EqCmd, STG_Unit, Effect> EVENT_CMD_EFFECT;
    //玩家使用技能指令前(Target类型技能指令不会触发，因为使用立刻确定)
    public ActionRef<Vector3, EqCmd.CMDUsableResult> EVENT_SKILL_CAST_BEFORE;

    //哈#英雄 升级
    public Action<string, int> HERO_LEVEL_UP;
    //地图英雄实体创建时
    public Action<STG_Unit> EVENT_HERO_UNIT_SPAWN;
    //触发pick事件，pick type必须要是send_attr类型，因为rep不支持掉落
    public Action<SD_Cmd, bool> PICK_UP_ITEM;
    //攻击波开始时
    public Action<AttackWave> EVENT_ATTACK_WAVE_START;
    //攻击波结束时
    public Action<AttackWave> EVENT_ATTACK_WAVE_END;
    //老兵获得经验时
    public ActionRef<STG_Unit, float> EVENT_VETERAN_GET_EXP;
    //老兵升级时
    public Action<STG_Unit, float> EVENT_VETERAN_LV_UP;
    //触屏移动前会触发,如果返回false则不执行移动
    public ActionRef<Vector2, bool> EVENT_TOUCH_MOVE_BEFORE;

    /// <summary>
    /// 可拾取物生成时会触发
    /// </summary>
    public Action<Pickable> EVENT_PICKABLE_GEN;
    /// <summary>
    /// 宝箱3D动画中(dorp动画播放)掉落出可拾取物时触发 
    /// </summary>
    public Action<Pickable> EVENT_BOX_DROP_PICKABLE;

    /// <summary>
    /// Init gives neither this nor EVENT_ENG_CHANGE a default handler, so both are null until a
    /// listener subscribes.
    /// </summary>
    public Action<float> EVENT_METAL_CHANGE;
    /// <summary>
    /// 当前玩家玩家能量修改时触发
    /// </summary>
    public Action<float> EVENT_ENG_CHANGE;
    //玩家获得了一个指令(包括拾取获得，技能抽取等各种方式)(这个ACTION会在将指令放入背包，并执行EQ指令处理过程的最后一步的开头执行)
    public Action<EqCmd> EVENT_GET_ITEM;
    //玩家进入游戏主界面(从游戏开始 and 结算回城)
    public Action ENTER_UI_MAIN;
    //升级了一个英雄技能
    public Action<string> HERO_SKILL_UPGRADE;
    //选中新技能时
    public Action<string, int> HERO_SKILL_SELECT;
    //设置了新的快捷键
    public Action<SaveData_Key.HotKeys, KeyCode> EVENT_HOTKEY_SET;

    //大地图节点被清空
    public Action<MapNode> EVENT_NODE_CLEARED;

    //大地图节点被夺回
    public Action<MapNode> EVENT_NODE_LOST;

    //单位受到真实伤害
    public Action<STG_Unit> EVENT_LOSE_GHP;
    #endregion
}
