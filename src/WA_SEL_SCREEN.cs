/*
 * Holds weapon actions, AI behaviour-tree builders and weapon reloaders for units in a 2D battle.
 * The WeaponAction subclasses read their settings in Parse and act in Call; the screen-select
 * action keeps casting from Update until its count runs out. Each BehaveOP class's SetBehav sets
 * root to a newly built tree of priority and parallel selectors over move, attack, pursue, revenge
 * and idle states. Reloader runs one weapon's attack: a reload timer sets reloader_ready, and
 * Attack starts a coroutine that waits out the charge, fires one or more triggers, waits the
 * backswing, calls AttackEnd and then pays costs. Subclasses change how a trigger fires: from
 * every gun point, as a persistent projectile, or at a spot shown beforehand by a circle or line
 * marker.
 */
using RTSTools;
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using ELEMENT_TYPE=System.Int32;


/// <summary>
/// 随机选择在屏幕中的随机目标发动攻击
/// </summary>
public class WeaponActionSEL_SCREEN : WeaponAction
{

    /// <summary>
    /// Remaining casts, stored as a float. Parse seeds it from "max_num", Call may replace it, and
    /// TriggerNext counts it down until End is called at zero or below.
    /// </summary>
    float cast_num; //施法次数
    string vfx = "";
    /// <summary>
    /// Units already hit during this action, so each monster is picked at most once. Only Parse
    /// clears the list.
    /// </summary>
    List<STG_Unit> aimmed_unit = new List<STG_Unit> ();
    public override void Parse (ParsableObject parseObj)
    {
        base.Parse (parseObj);
        vfx = po.GetAsString ("vfx", "");
        cast_num = po.GetAsInt ("max_num", 0);
        aimmed_unit.Clear ();
        use_update = true;
    }
    public override void Call ()
    {
        base.Call ();
        if (wp_data != null && wp_data.cmd != null) {
            // When a command is attached, its skill_target value replaces the parsed max_num as
            // the cast count.
            cast_num = wp_data.cmd.Get<float> ("skill_target").value;
        }
    }

    /// <summary>
    /// Game time gathered since the last cast. Call does not reset it, so any leftover carries into
    /// the next run.
    /// </summary>
    float time_interval;
    /// <summary>
    /// 施法
    /// </summary>
    public void TriggerNext ()
    {
        bool found = false;
        // Scans the monsters in the collection's enumeration order and takes the first one that is
        // unhit, on screen and targetable. The break means at most one unit is hit per call.
        foreach (var pair in STG.self.unit_manager.monster) {
            var unit = pair.Key;
            if (!aimmed_unit.Contains (unit) && Library.IsUnitInScreen (unit) && unit.targetable) {
                found = true;
                aimmed_unit.Add (unit);
                VEffect.CreateAtUnit (vfx, unit);
                // The shot starts 3 units above from_pos and is aimed at the chosen unit.
                sd.Next (this, attacker, unit, from_pos + Vector3.up * 3, tar_pos, base_damage);
                cast_num--;
                break;
            }
        }
        //没找到屏幕中的目标，则生成随机区域
        if (!found) {
            // Fallback when no unit qualifies: a random point near tar_pos. The integer
            // Random.Range excludes its maximum, so the x offset is -5..4 and the y offset is
            // -3..2. For example, tar_pos (10,0) with offsets (-5,2) gives (5,2). Converting to
            // Vector2 drops z.
            Vector2 rpos = tar_pos + new Vector3 (UnityEngine.Random.Range (-5, 5), UnityEngine.Random.Range (-3, 3), 0);
            VEffect.CreateAtPos (vfx, rpos);
            sd.Next (this, attacker, target, from_pos + Vector3.up * 3, rpos, base_damage);
            cast_num--;
        }
        // Every call uses up one cast, with or without a target. A count of 3 therefore ends the
        // action on the third tick.
        if (cast_num <= 0) { End (); }
    }
    public override void Update ()
    {
        base.Update ();
        time_interval += STG.game_delta_time;
        // Casts once per 0.2 s of game time. Subtracting instead of zeroing keeps the remainder: a
        // 0.25 s frame casts and leaves 0.05. A single long frame still gives only one cast.
        if (time_interval > 0.2f) {
            time_interval -= 0.2f;
            TriggerNext ();
        }

    }

}
/// <summary>
/// 对玩家基地造成伤害
/// </summary>
public class WeaponActionDAMAGE_BASE : WeaponAction
{
    float damage = 0;
    public override void Parse (ParsableObject parseObj)
    {
        base.Parse (parseObj);
        damage = parseObj.GetAsFloat ("damage", 0);
    }
    public override void Call ()
    {
        base.Call ();
        // Each Call applies the parsed damage to the level's player base through the core-unit
        // damage handler.
        STG.self.OnCoreUnitDam (STG.level_data.player_base, damage);
    }

}

/// <summary>
/// 返还SHD给敌人
/// </summary>
public class WeaponActionRECOVER_SHD : WeaponAction
{
    int num = 0;
    

    public override void Parse (ParsableObject parseObj)
    {
        base.Parse (parseObj);
        // The default of -1 means "return everything", which Call checks for.
        num = parseObj.GetAsInt ("num", -1);
    }

    public override void Call ()
    {
        base.Call ();
        if (target != null) {
            // reduced_shd is lowered and clamped at zero. With num 3, a value of 5 becomes 2,
            // while a value of 2 would become -1 and is clamped to 0.
            if (num == -1) {
                //返回所有SHD
                target.reduced_shd = 0;
            } else {
                target.reduced_shd -= num;
                if (target.reduced_shd < 0)
                    target.reduced_shd = 0;
            }
        }
    }

}public class BehaveOP_NONE : BehavOperator
{

}

//对座舰
public class BehaveOP_WALKER : BehavOperator
{
    /// <summary>
    /// Builds a priority selector whose first child is Move and whose second is a parallel branch
    /// holding only Idle.
    /// </summary>
    public override void SetBehav()
    {
        base.SetBehav();
        BehavNodeCompo new_root = new BehavNode_PrioritySelector();
        root = new_root;

        new_root.children.Add(new BehavNode_AI_State_Move()
        {
            parent = new_root,
            ai = ai
        });

        //有保底锁的一直原地攻击，没有保底锁的一直待机
        BehavNodeCompo sub1 = new BehavNode_ParrelSelector();

        sub1.children.Add(new BehavNode_AI_State_Idle() { parent = sub1, ai = ai });

        new_root.children.Add(sub1);
    }
}
/// <summary>
/// 对兵卒 
/// </summary>
public class BehaveOP_TROOP : BehavOperator
{
    /// <summary>
    /// Root children in order: Move, Attack, Pursue, then a parallel branch holding Idle.
    /// </summary>
    public override void SetBehav()
    {
        base.SetBehav();
        BehavNodeCompo new_root = new BehavNode_PrioritySelector();
        root = new_root;

        new_root.children.Add(new BehavNode_AI_State_Move()
        {
            parent = new_root,
            ai = ai
        });

        new_root.children.Add(new BehavNode_AI_State_Attack()
        {
            parent = new_root,
            ai = ai
        });
        new_root.children.Add(new BehavNode_AI_State_Pursue()
        {
            parent = new_root,
            ai = ai
        });

        //有保底锁的一直原地攻击，没有保底锁的一直待机
        BehavNodeCompo sub1 = new BehavNode_ParrelSelector()
        {
            parent = new_root,
        };

        sub1.children.Add(new BehavNode_AI_State_Idle() { parent = sub1, ai = ai });

        new_root.children.Add(sub1);
    }
}

/// <summary>
/// 对兵卒 
/// </summary>
public class BehaveOP_TROOP_REVENGE : BehavOperator
{
    /// <summary>
    /// Same order as BehaveOP_TROOP, except that the last parallel branch runs Revenge alongside
    /// Idle.
    /// </summary>
    public override void SetBehav()
    {
        base.SetBehav();
        BehavNodeCompo new_root = new BehavNode_PrioritySelector();
        root = new_root;

        new_root.children.Add(new BehavNode_AI_State_Move()
        {
            parent = new_root,
            ai = ai
        });

        new_root.children.Add(new BehavNode_AI_State_Attack()
        {
            parent = new_root,
            ai = ai
        });
        new_root.children.Add(new BehavNode_AI_State_Pursue()
        {
            parent = new_root,
            ai = ai
        });

        //有保底锁的一直原地攻击，没有保底锁的一直待机
        BehavNodeCompo sub1 = new BehavNode_ParrelSelector()
        {
            parent = new_root
        };
        // Revenge is added before Idle inside the parallel branch.
        sub1.children.Add(new BehavNode_AI_Revenge() { parent = sub1, ai = ai });
        sub1.children.Add(new BehavNode_AI_State_Idle() { parent = sub1, ai = ai });

        new_root.children.Add(sub1);
    }
}

/// <summary>
/// The root is parallel, so Attack runs beside a priority branch of Pursue, then Move, then a
/// parallel Revenge-and-Idle branch.
/// </summary>
public class BehaveOP_MOVE_ATTACK : BehavOperator
{
    public override void SetBehav()
    {
        base.SetBehav();
        BehavNodeCompo new_root = new BehavNode_ParrelSelector();
        root = new_root;

        new_root.children.Add(new BehavNode_AI_State_Attack()
        {
            parent = new_root,
            ai = ai
        });

        BehavNodeCompo sub1 = new BehavNode_PrioritySelector()
        {
            parent = new_root,
        };
        sub1.children.Add(new BehavNode_AI_State_Pursue()
        {
            parent = sub1,
            ai = ai
        });
        sub1.children.Add(new BehavNode_AI_State_Move()
        {
            parent = sub1,
            ai = ai
        });

        new_root.children.Add(sub1);

        //有保底锁的一直原地攻击，没有保底锁的一直待机
        BehavNodeCompo sub2 = new BehavNode_ParrelSelector()
        {
            parent = sub1,
        };
        sub2.children.Add(new BehavNode_AI_Revenge() { parent = sub2, ai = ai });
        sub2.children.Add(new BehavNode_AI_State_Idle() { parent = sub2, ai = ai });

        sub1.children.Add(sub2);
    }
}

/// <summary>
/// Moving and always-attacking run side by side under one parallel root.
/// </summary>
public class BehaveOP_TROOP_ALWAYS: BehavOperator
{
    public override void SetBehav()
    {
        base.SetBehav();
        BehavNodeCompo new_root = new BehavNode_ParrelSelector();
        root = new_root;
        new_root.children.Add(new BehavNode_AI_State_Move()
        {
            parent = new_root,
            ai = ai
        });

        new_root.children.Add(new BehavNode_AI_State_Attack_Always()
        {
            parent = new_root,
            ai = ai
        });
    }
}

/// <summary>
/// The tree holds only the always-attack state, so it has no move or idle state.
/// </summary>
public class BehaveOP_BD_ALWAYS: BehavOperator
{
    public override void SetBehav()
    {
        base.SetBehav();
        BehavNodeCompo new_root = new BehavNode_ParrelSelector();
        root = new_root;

        new_root.children.Add(new BehavNode_AI_State_Attack_Always()
        {
            parent = new_root,
            ai = ai
        });
    }
}
/// <summary>
/// 有攻击后待机的状态分支
/// </summary>
public class BehaveOP_BD : BehavOperator
{
    /// <summary>
    /// Attack is tried first and Idle comes after it. There is no move or pursue state.
    /// </summary>
    public override void SetBehav()
    {
        //多重分支优先节点
        base.SetBehav();
        BehavNodeCompo new_root = new BehavNode_PrioritySelector();
        root = new_root;

        new_root.children.Add(new BehavNode_AI_State_Attack()
        {
            parent = new_root,
            ai = ai
        });
        new_root.children.Add(new BehavNode_AI_State_Idle()
        {
            parent = new_root,
            ai = ai
        });
    }
}

/// <summary>
/// 发动战争，优先攻击,找不到目标就移动
/// </summary>
public class BehaveOP_NUKE : BehavOperator
{
    /// <summary>
    /// Root children in order: Attack, Pursue, Move, Idle.
    /// </summary>
    public override void SetBehav()
    {
        base.SetBehav();
        BehavNodeCompo new_root = new BehavNode_PrioritySelector();
        root = new_root;

        new_root.children.Add(new BehavNode_AI_State_Attack()
        {
            parent = new_root,
            ai = ai
        });
        new_root.children.Add(new BehavNode_AI_State_Pursue()
        {
            parent = new_root,
            ai = ai
        });

        new_root.children.Add(new BehavNode_AI_State_Move()
        {
            parent = new_root,
            ai = ai
        });


        new_root.children.Add(new BehavNode_AI_State_Idle()
        {
            parent = new_root,
            ai = ai
        });
    }
}

//主要处理和攻击相关的逻辑
public class Reloader : MonoBehaviour
{

    public SD_Weapon sd;
    public WeaponData wp_data;
    public bool active_by_script = true;
    public Unit_AI wpai;
    public bool ATTACK_LOCK = false;     //攻击锁，若有锁，则不会取消已经发出的攻击，无锁则会取消。无锁的情况下通常用于一次性攻击，而有锁的情况下通常用于多线程连续攻击
    public bool TARGET_LOCK = false;     //目标锁，若有目标锁，建议和攻击锁一起使用,暂时无使用4.24
    public bool UPDATE_GP_WHEN_TRIGGER = false; //每发子弹后更新gun_point    6.17
    public string VFX_NAME = "";
    public Model_Attacking attacking_setting;
    /// <summary>
    /// Backing field. Assign through trigger_target so the warp handler follows the current target.
    /// </summary>
    protected STG_Unit m_trigger_target = null;
    public Vector3 trigger_target_pos;
    protected bool during_backswing = false;	//后摇中,但无法判别当前是否在清枪和换枪
    protected bool during_atk = false;			//攻击中，但无法判别是否处于冷却状态
    /// <summary>
    /// Base code never sets this. Subclass UpdateReloader recomputes it each time it runs.
    /// </summary>
    public bool reloader_ready = false;         //可以发动攻击
    /// <summary>
    /// -1 means no gun point has been chosen yet. The first sequential UpdateGunPoint moves it to
    /// 0.
    /// </summary>
    protected int atk_point_ind = -1;   //用于多枪口循环切换
    public bool show_reload = false;

    /// <summary>
    /// Effect instance created on the first trigger and reused afterwards. AttackEnd ends it and
    /// clears it.
    /// </summary>
    protected VEffect vef;
    /// <summary>
    /// Transform that shots start from. UpdateGunPoint sets it.
    /// </summary>
    public Transform active_gun_tf;

    /// <summary>
    /// The setter moves the EVENT_WARP subscription from the old target to the new one, so only the
    /// current target's warp clears it. Assigning the same unit again unsubscribes and resubscribes
    /// without leaving a duplicate.
    /// </summary>
    public STG_Unit trigger_target
    {
        get { return m_trigger_target; }
        set
        {
            if (m_trigger_target != null)
            {
                m_trigger_target.EVENT_WARP -= OnTargetWarp;
            }
            m_trigger_target = value;
            if (m_trigger_target != null)
            {
                m_trigger_target.EVENT_WARP += OnTargetWarp;
            }
        }
    }

    /// <summary>
    /// Needs wp_data and wpai assigned beforehand. Reads the reloader settings from sd.po_reloader.
    /// </summary>
    public virtual void Init()
    {
        sd = wp_data.sd;
        ParsableObject ed_po = sd.po_reloader;
        VFX_NAME = ed_po.GetAsString("vfx", "");
        ATTACK_LOCK = ed_po.GetAsBool("atk_lock", false);
        TARGET_LOCK = ed_po.GetAsBool("target_lock", false);
        UPDATE_GP_WHEN_TRIGGER = ed_po.GetAsBool("update_gp_trigger", false);
        //记录攻击索引并生成攻击参数记录
        int atk_ind = ed_po.GetAsInt("atk_ind", 0);

        // Has to come after sd is set, because the fallback path in GetAttacking reads
        // sd.po_reloader.
        attacking_setting = GetAttacking(atk_ind);
        show_reload = ed_po.GetAsBool("show_reload", false);
    }
    /// <summary>
    /// Takes the model's attacking entry at atk_ind if it exists, otherwise builds one from
    /// animation times and gun points. It then shrinks the timings so one attack cycle fits within
    /// the reload time.
    /// </summary>
    public Model_Attacking GetAttacking(int atk_ind)
    {
        Model_Attacking result = new Model_Attacking();

        //攻击索引位于attacking_set数组中，如果存在,读取
        bool loaded_from_model = false;
        if (wpai.unit.cur_model_sd != null)
        {
            if (wpai.unit.cur_model_sd.model_Attackings.Count > atk_ind)
            {
                result = wpai.unit.cur_model_sd.model_Attackings[atk_ind];
                loaded_from_model = true;
            }
            else { Debug.LogError("can not find attacking " + atk_ind + " at " + wpai.unit.name); }

        }
        //如果MODEL和attacking数组都没有记录到参数,则直接生成
        if (!loaded_from_model)
        {
            ParsableObject ed_po = sd.po_reloader;
            result.charge = 0;
            result.backswing = 0;
            if (wp_data.owner_unit.ani != null)
            {
                result.charge = wp_data.owner_unit.ani.atk_charge_time;
                result.backswing = wp_data.owner_unit.ani.atk_back_swing_time;
            }

            //炮塔没有单位，所以要清除空位置记录
            for (int idx = wpai.unit.wp_points.Count - 1; idx >= 0; idx--)
            {
                // Walks backwards so that RemoveAt does not shift entries still to be visited.
                // This strips null gun points from the unit's own list.
                if (wpai.unit.wp_points[idx] == null)
                {
                    wpai.unit.wp_points.RemoveAt(idx);
                }
            }
            // The map is just 0..n-1 over the remaining gun points. With none left it holds a
            // single 0, so wp_points is never empty and the modulo in UpdateGunPoint has a
            // non-zero length.
            List<int> idxs_map = new List<int>();
            for (int idx2 = 0; idx2 < wpai.unit.wp_points.Count; idx2++)
            {
                idxs_map.Add(idx2);
            }
            if (idxs_map.Count == 0)
            {
                idxs_map.Add(0);
            }
            result.wp_points = idxs_map.ToArray();

            result.seperate_backswing = ed_po.GetAsBool("sep_bs", false);
            result.not_found_in_model = true;
        }

        // A zero interval between repeated shots defaults to 0.2 s.
        if (result.trigger_recover == 0)
        {
            result.trigger_recover = 0.2f;
        }
        //各种时间的计算
        float atk_cycle = result.charge + result.backswing + wp_data.mul_trigger.value * result.trigger_recover;
        // One cycle is charge + backswing + mul_trigger × trigger_recover. If the reload is
        // shorter, all three are scaled to fit. Example: charge 0.5, backswing 0.3, mul 2 and
        // recover 0.2 give a cycle of 1.2. A 0.6 s reload then gives charge 0.25, backswing 0.15
        // and recover 0.1, which total 0.6.
        if (wp_data.reload.value < atk_cycle)
        {
            //ERROR触发器倍率和单发间隔时间都会有影响
            float charge_ratio = result.charge / atk_cycle;
            float recover_ratio = result.backswing / atk_cycle;
            result.charge = charge_ratio * wp_data.reload.value;
            result.backswing = recover_ratio * wp_data.reload.value;

            // With no extra shots, trigger_recover keeps its value, and charge plus backswing fill
            // the reload exactly.
            if (wp_data.mul_trigger.value > 0)
            {
                result.trigger_recover = (1 - charge_ratio - recover_ratio) / wp_data.mul_trigger.value * wp_data.reload.value;
            }
        }
        return result;
    }

    /// <summary>
    /// The base does nothing. Subclasses advance the reload and set reloader_ready here.
    /// </summary>
    public virtual void UpdateReloader()
    {
    }
    /// <summary>
    /// Unit energy is checked for every unit, while global resources are checked only for
    /// non-monster units. Each cost is checked only when it is positive.
    /// </summary>
    public bool CanAffordAttack()
    {
        if (active_by_script == false) { return false; }
        //每次攻击的小队消耗
        if (wp_data.cost_unit_eng.value > 0 && wpai.unit.cur_eng < wp_data.cost_unit_eng.value) { return false; }
        //如果不是玩家，则不需要额外消耗
        if (wpai.unit.fraction == Fraction.MONSTER) { return true; }
        if (wp_data.cost_res_metal.value > 0 && STG.self.metal < wp_data.cost_res_metal.value) { return false; }
        if (wp_data.cost_res_eng.value > 0 && STG.self.eng < wp_data.cost_res_eng.value) { return false; }
        if (wp_data.cost_res_ammo.value > 0 && STG.self.ammo < wp_data.cost_res_ammo.value) { return false; }
        if (wp_data.cost_res_eleball.value > 0 && STG.self.eleball < wp_data.cost_res_eleball.value) { return false; }
        return true;
    }
    /// <summary>
    /// Deducts the same costs that CanAffordAttack checks, without checking them again. Each global
    /// resource deduction shows a floating text in that resource's colour slot.
    /// </summary>
    public void DoAttackCost()
    {
        //每次攻击的小队消耗
        if (wp_data.cost_unit_eng.value > 0) { wpai.unit.reduced_eng += wp_data.cost_unit_eng.value; }
        //如果不是玩家，则不需要额外消耗
        if (wpai.unit.fraction == Fraction.MONSTER) { return; }

        if (wp_data.cost_res_metal.value > 0)
        {
            STG.self.metal -= wp_data.cost_res_metal.value;
            STG.self.GetFloatText().Show("-" + ConstData.ToStrColor(wp_data.cost_res_metal.value, 0, 0, 0), transform.position);
        }
        if (wp_data.cost_res_eng.value > 0)
        {
            STG.self.eng -= wp_data.cost_res_eng.value;
            STG.self.GetFloatText().Show("-" + ConstData.ToStrColor(0, 0, wp_data.cost_res_eng.value, 0), transform.position);
        }
        if (wp_data.cost_res_ammo.value > 0)
        {
            STG.self.ammo -= wp_data.cost_res_ammo.value;
            STG.self.GetFloatText().Show("-" + ConstData.ToStrColor(0, wp_data.cost_res_ammo.value, 0, 0), transform.position);
        }
        if (wp_data.cost_res_eleball.value > 0)
        {
            STG.self.eleball -= wp_data.cost_res_eleball.value;
            STG.self.GetFloatText().Show("-" + ConstData.ToStrColor(0, 0, 0, wp_data.cost_res_eleball.value), transform.position);
        }

    }
    /// <summary>
    /// StopAllCoroutines cancels any earlier attack or backswing still running, so only one
    /// proc_Attack is active at a time.
    /// </summary>
    public virtual void Attack()
    {

        if (wpai.battle_target!=null)  //如果刚好是投掷固定点，就不直接调用了
            wpai.unit.OnAttackOtherUnit();


        StopAllCoroutines();
        StartCoroutine(proc_Attack());
    }
    public virtual void Trigger()
    {
        // Base behaviour only raises the unit's trigger event. Subclasses add the actual shot.
        if (wpai.unit.EVENT_TRIGGER != null) { wpai.unit.EVENT_TRIGGER(); }
    }
    /// <summary>
    /// Clears both attack flags, which lets Reloader_Simple become ready again. Raises the end
    /// events, stops the effect, and returns the AI to unit-target mode.
    /// </summary>
    public virtual void AttackEnd()
    {
        during_backswing = false;
        during_atk = false;
        if (wpai.unit.EVENT_ATK_END != null) { wpai.unit.EVENT_ATK_END(); }
        if (wpai.action_attack_end != null) { wpai.action_attack_end(); }
        if (VFX_NAME != "" && vef != null)
        {
            vef.End();
            vef = null;
        }

        //有些旧的武器没有设置model attacking参数，设置这些武器归位
        wpai.battle_target_unit_mode = true;
    }


    //是否在清枪中
    public virtual bool IsDuringBackSwing()
    {
        // The base always reports false. Reloader_Simple returns its real flag.
        return false;
    }
    //返回是否在攻击流程中
    public virtual bool IsDuringAttack()
    {
        return false;
    }
    /// <summary>
    /// Uses atk_point_ind directly as an index into the unit's gun points, not through the
    /// attacking setting's map. Falls back to the body centre when the unit has no gun points.
    /// </summary>
    public Vector3 GetCurGunPoint()
    {
        if (wpai.unit.wp_points.Count > 0)
        {
            if (atk_point_ind >= 0)
                return wpai.unit.wp_points[atk_point_ind].position;
            else
                return wpai.unit.wp_points[0].position;
        }
        else { return wpai.unit.GetBodyCenter(); }
    }





    //以防万一，出事先用着
    protected void UpdateGunPoint(Model_Attacking attacking)
    {
        // Sequential mode cycles through the entries: with 3 of them the index goes -1→0→1→2→0.
        // Random mode may pick the same entry twice in a row.
        if (!attacking.wpp_random)
        {
            atk_point_ind++;
            atk_point_ind %= attacking.wp_points.Length;
        }
        else { atk_point_ind = UnityEngine.Random.Range(0, attacking.wp_points.Length); }
        if (wpai.unit.ani != null)
        {
            wpai.unit.ani.SetGunPoint(attacking.wp_points[atk_point_ind]);
        }
        // The mapped index may be past the unit's gun points, for example the default {0} map on a
        // unit with none. In that case shots start from the unit's transform.
        if (wpai.unit.wp_points.Count > attacking.wp_points[atk_point_ind])
        {
            active_gun_tf = wpai.unit.wp_points[attacking.wp_points[atk_point_ind]];
        }
        else
        {
            active_gun_tf = wpai.unit.transform;
        }
    }

    /// <summary>
    /// Returns one transform per mapped index, using the unit's transform for indices out of range.
    /// Duplicate indices give duplicate entries.
    /// </summary>
    public List<Transform> GetAllGunTfs(Model_Attacking attacking)
    {
        List<Transform> tfs = new List<Transform>();
        foreach (int i in attacking.wp_points)
        {
            tfs.Add(wpai.unit.wp_points.Count > i ? wpai.unit.wp_points[i] : wpai.unit.transform);
        }
        return tfs;
    }

    //攻击过程
    protected IEnumerator proc_Attack()
    {
        // Stays true until AttackEnd, and Reloader_Simple will not become ready during that time.
        during_atk = true;

        UpdateGunPoint(attacking_setting);

        // Unit mode takes a snapshot of the current battle target and its body centre. With no
        // target, it aims 1 unit below its own body. Position mode uses the AI's stored position.
        if (wpai.battle_target_unit_mode)
        {
            trigger_target = wpai.battle_target;
            if (trigger_target != null)
            {
                trigger_target_pos = trigger_target.GetBodyCenter();
            }
            else
            {
                trigger_target_pos = wpai.unit.GetBodyCenter() + new Vector2(0, -1);
            }
        }
        else
        {
            trigger_target_pos = wpai.battle_target_pos;
        }

        if (wpai.unit.EVENT_ATTACK != null)
        {
            wpai.unit.EVENT_ATTACK();
        }


        float timer = 0;
        // Charge time passes faster with a higher attack speed. For example, charge 0.5 with a
        // multiplier of 2 takes about 0.25 s of game time. A zero charge skips the wait entirely.
        while (timer < attacking_setting.charge)
        {
            timer += STG.game_delta_time*wpai.unit.unit_data.atk_speed_mul.value;

            yield return null;
        }


        // Waiting on the nested coroutines keeps the order: all triggers, then the backswing, then
        // the cost.
        yield return StartCoroutine(proc_Trigger());

        yield return StartCoroutine(proc_BS());

        DoAttackCost();

    }

    /// <summary>
    /// The backswing uses WaitForSeconds, so it follows Unity scaled time rather than
    /// STG.game_delta_time or the attack speed multiplier.
    /// </summary>
    public IEnumerator proc_BS()
    {
        if (attacking_setting.seperate_backswing)
        {
            if (wpai.unit.EVENT_BACKSWING != null)
                wpai.unit.EVENT_BACKSWING();
        }

        during_backswing = true;
        yield return new WaitForSeconds(attacking_setting.backswing);
        AttackEnd();
    }

    //开始进入后摇（对炮塔使用）
    public void StartBackSwing()
    {
        // The base IsDuringBackSwing always returns false, so for base reloaders this always
        // starts a backswing.
        if (!IsDuringBackSwing())
        {
            StartCoroutine(proc_BS());
        }
    }

    protected virtual IEnumerator proc_Trigger()
    {
        // The float multiplier is truncated: a mul_trigger of 2.7 gives 3 shots.
        int repeat = (int)wp_data.mul_trigger.value + 1;
        float REPEAT_INVERVAL = attacking_setting.trigger_recover;
        if (repeat > 1)
        {
            for (int i = 0; i < repeat; i++)
            {
                // Stops early if the unit dies or, in unit mode, the snapshot target no longer
                // matches the battle target. A warp that nulls trigger_target also causes the
                // stop.
                if(wpai.unit.dead || wpai.battle_target_unit_mode && trigger_target!=wpai.battle_target){break;}
                // The first shot uses the gun point chosen in proc_Attack. Later shots move on to
                // the next point.
                if (i > 0) { UpdateGunPoint(attacking_setting); }
                Trigger();
                // No wait follows the last shot, so the backswing begins right after it.
                if (i < repeat - 1) { yield return new WaitForSeconds(REPEAT_INVERVAL); }
            }
        }
        else { Trigger(); }

    }
    /// <summary>
    /// Stops the running attack and plays the backswing, so AttackEnd still runs. Because
    /// proc_Attack is stopped before DoAttackCost, an interrupted attack does not pay its costs.
    /// </summary>
    public virtual void Interupt()
    {
        StopAllCoroutines();
        // Unity's overloaded null check is false for a destroyed component, so no coroutine is
        // started on one.
        if (this != null)
        {
            StartCoroutine(proc_BS());
        }
    }
    /// <summary>
    /// Setting the target to null also unsubscribes from the old target's warp event.
    /// </summary>
    public virtual void OnTargetWarp(Vector3 pos)
    {
        //原目标传送了，索引可能会失效，这种情况需要移除索引
        trigger_target = null;
    }
    private void OnDestroy()
    {
        StopAllCoroutines();
    }
}
/// <summary>
/// 无装填动画
/// </summary>
public class Reloader_None : Reloader_Simple
{
    /// <summary>
    /// Only clears reloader_ready and does not advance the timer, so this reloader never reports
    /// ready.
    /// </summary>
    public override void UpdateReloader()
    {
        reloader_ready = false;
    }

}
/// <summary>
/// 按次装弹
/// </summary>
public class Reloader_Simple : Reloader
{

    /// <summary>
    /// Scaled game time since the last attack started or was interrupted.
    /// </summary>
    public float timer_reload = 0;

    public override void Init()
    {
        base.Init();
        // start_ready fills the timer, so the first update after Init reports ready, provided the
        // attack is affordable.
        if (sd.po_reloader.GetAsBool("start_ready", false))
        {
            timer_reload = wp_data.reload.value;
        }

    }
    public override void UpdateReloader()
    {

        // Shows reload progress as a ratio, for example 1.5 / 3 = 0.5. The ratio goes past 1 while
        // a full reload waits to be used.
        if (show_reload)
        {
            //trigger 的现在没用上，只有trigger_simple使用
            wpai.unit.hpbar.SetBar("WEAPON_RELOAD", timer_reload / wp_data.reload.value);
        }
        timer_reload += STG.game_delta_time*wpai.unit.unit_data.atk_speed_mul.value;

        reloader_ready = false;
        // No readiness while an attack is running. The timer still counts, because it is reset
        // when Attack starts.
        if (!during_atk)
        {

            // Uses a strict comparison, so the timer has to pass the reload time rather than just
            // reach it.
            if (timer_reload > wp_data.reload.value && CanAffordAttack())
            {
                reloader_ready = true;
            }
        }
    }

    public override void Attack()
    {

        base.Attack();
        // The reset comes after base.Attack, so the reload counts from the start of this attack.
        timer_reload = 0;
    }

    /// <summary>
    /// Reused overlap buffer. OverlapCircleNonAlloc returns at most 40 hits.
    /// </summary>
    protected Collider2D[] cols = new Collider2D[40];

    public override void Trigger()
    {

        base.Trigger();

        // Picks a new gun point for every shot instead of once per attack.
        if (UPDATE_GP_WHEN_TRIGGER)
        {
            UpdateGunPoint(attacking_setting);
        }
        // A living unit target gets a targeted shot. Otherwise the shot goes to the stored
        // position.
        if (wpai.battle_target_unit_mode && trigger_target != null && !trigger_target.dead)
        {
            wpai.wp_data.sd.Trigger(wpai.unit, trigger_target, active_gun_tf.position, active_gun_tf);
        }
        else
        {
            wpai.wp_data.sd.TriggerAt(wpai.unit, trigger_target_pos, active_gun_tf.position, active_gun_tf);
        }

        if (VFX_NAME != "")
        {
            if (vef == null)
            {
                // The effect is created once and then moved to the body centre and replayed on
                // later triggers.
                vef = VEffect.CreateAtPos(VFX_NAME, wpai.unit.GetBodyCenter(), 2.7f);
            }
            vef.transform.position = wpai.unit.GetBodyCenter();
            vef.Play();

        }
        //判断是否有mul_target加成，如果有圆圈区域攻击
        int mul_target_value = (int)wp_data.mul_target.value;
        // The mul_target bonus is truncated. With 2, up to two extra targeted shots go to units
        // within 2 units of the aim point.
        if (mul_target_value > 0)
        {

            // Uses the target's current position if it is still alive, otherwise the position
            // stored at attack start.
            Vector3 tar_pos = trigger_target_pos;
            if (trigger_target != null && !trigger_target.dead)
            {
                tar_pos = trigger_target.transform.position;
            }
            float AREA_RADIUS = 2f;
            // Clears leftover results from the previous call before the buffer is reused.
            for (int i = 0; i < cols.Length; i++)
            {
                cols[i] = null;
            }
            int num = Physics2D.OverlapCircleNonAlloc(tar_pos, AREA_RADIUS, cols, wp_data.target_lm);
            int tar_hit = 0;

            // Goes through hits in the order Physics2D returns them and skips colliders without an
            // STG_Unit. The main target can be among them.
            for (int i = 0; i < num; i++)
            {

                if (cols[i] != null)
                {
                    STG_Unit unit = cols[i].GetComponent<STG_Unit>();
                    if (unit == null) { continue; }

                    if (unit.targetable)
                    {
                        //攻击
                        wpai.wp_data.sd.Trigger(wpai.unit, unit, active_gun_tf.position, null);
                        tar_hit++;
                        // Stops after mul_target_value targetable units. For example, with 5 hits
                        // and a value of 2, only the first two targetable ones are shot.
                        if (tar_hit >= mul_target_value) { break; }

                    }
                }
            }
        }
    }
    public override void Interupt()
    {
        // The base stops the attack and plays the backswing. Resetting the timer afterwards forces
        // a full reload.
        base.Interupt();

        timer_reload = 0;
    }

    public override bool IsDuringBackSwing()
    {
        return during_backswing;
    }
    public override bool IsDuringAttack()
    {
        return during_atk;
    }
}

/// <summary>
/// 全枪口射击
/// </summary>
public class Reloader_AllWeapon : Reloader_Simple
{

    /// <summary>
    /// Replaces the base Trigger, so there is no per-shot gun point update and no mul_target area
    /// shot. It fires once from each mapped gun point: 3 points give 3 shots per trigger.
    /// </summary>
    public override void Trigger()
    {
        if (wpai.unit.EVENT_TRIGGER != null) { wpai.unit.EVENT_TRIGGER(); }
        foreach (Transform tf in GetAllGunTfs(attacking_setting))
        {
            if (wpai.battle_target_unit_mode && trigger_target != null && !trigger_target.dead)
            {
                wpai.wp_data.sd.Trigger(wpai.unit, trigger_target, tf.position, active_gun_tf);
            }
            else
            {
                wpai.wp_data.sd.TriggerAt(wpai.unit, trigger_target_pos, tf.position, active_gun_tf);
            }
        }


        if (VFX_NAME != "")
        {
            if (vef == null)
            {
                vef = VEffect.CreateAtPos(VFX_NAME, wpai.unit.GetBodyCenter(), 2.7f);
            }
            vef.transform.position = wpai.unit.GetBodyCenter();
            vef.Play();

        }


    }


}
public class Reloader_ConstentPJT : Reloader_Simple
{

    /// <summary>
    /// Persistent projectile taken from the pool on the first full reload and kept afterwards.
    /// </summary>
    public PJT_RES pjt;
    string pjt_path = "";

    public override void Init()
    {
        base.Init();
        ParsableObject ed_po = sd.po_reloader;
        pjt_path = ed_po.GetAsString("pjt_path", "");
    }
    public override void UpdateReloader()
    {
        // The base advances the timer and sets readiness. This override only manages the
        // projectile's visibility.
        base.UpdateReloader();
        //持续发射
        if (timer_reload > wp_data.reload.value)
        {
            // The first time, fetches the projectile, picks a gun point and attaches it there with
            // zero offset. Later reloads re-show the same object on that same parent.
            if (pjt == null)
            {
                pjt = (PJT_RES)STG.self.pool.GetPoolItem(pjt_path);
                UpdateGunPoint(attacking_setting);
                pjt.transform.SetParent(active_gun_tf);
                pjt.transform.localPosition = Vector3.zero;
                if (pjt.PS_TRAIL)
                {
                    pjt.PS_TRAIL.Play();
                }
                reloaded = true;
            }
            else if (!reloaded)
            {
                pjt.gameObject.SetActive(true);
                if (pjt.PS_TRAIL)
                {
                    pjt.PS_TRAIL.Play();
                }
                // reloaded makes the show-and-play step happen once per reload instead of every
                // frame.
                reloaded = true;
            }
        }
        //未装填完成时，隐藏持续弹体
        else
        {
            // While reloading, for example right after Attack resets the timer, the projectile is
            // hidden and the flag is cleared for the next reload.
            reloaded = false;
            if (pjt != null)
            {
                pjt.gameObject.SetActive(false);
            }
        }
    }
    bool reloaded = false;

}

public class Reloader_Marked : Reloader_Simple
{

    /// <summary>
    /// Radius of random scatter around the aim point.
    /// </summary>
    public float RD_OFFSET;
    /// <summary>
    /// When set, the circle variant aims at its own body centre.
    /// </summary>
    public bool IS_SELF_TARGET;
    /// <summary>
    /// Radius of the circle marker.
    /// </summary>
    public float RADIUS;

    public override void Init()
    {
        base.Init();
        ParsableObject ed_po = sd.po_reloader;

        //bomb用偏移
        RD_OFFSET = ed_po.GetAsFloat("rd_offset", 0);
        IS_SELF_TARGET = ed_po.GetAsBool("self_target", false);
        RADIUS = ed_po.GetAsFloat("rad", 0);

        // The marker is created once here. It is destroyed when the owning unit dies.
        OnMarkerCreate();
        wpai.unit.EVENT_Die += OnDie;
    }

    public override void Attack()
    {
        base.Attack();

        // Runs after base.Attack, so the StopAllCoroutines inside it cannot cancel this flicker
        // coroutine.
        PreTrigger();

    }

    //预触发，用于标记炸弹可以即将到来，并让敌人看到
    public virtual void PreTrigger()
    {
        StartCoroutine(proc_Flicker());
    }

    IEnumerator proc_Flicker()
    {
        // The flicker starts 0.1 s after the attack, in scaled time.
        yield return new WaitForSeconds(0.1f);
        OnMarkerFlicker();
    }
    void OnDie(STG_Unit u)
    {
        OnMarkerDie();
    }

    public override void AttackEnd()
    {
        base.AttackEnd();
    }


    protected virtual void OnMarkerCreate() { }

    protected virtual void OnMarkerFlicker() { }

    protected virtual void OnMarkerDie() { }

    protected AttackMarker CreateCircleMarker()
    {
        return ConstData.CreateCircleMarker(RADIUS);
    }

    protected AttackMaker_Line CreateLineMarker()
    {
        // Line length comes from "marker_len", which defaults to 0.
        return ConstData.CreateLineMarker(sd.po_reloader.GetAsFloat("marker_len", 0));
    }
}

public class Reloader_Marked_Circle : Reloader_Marked
{

    AttackMarker marker;
    /// <summary>
    /// Picked once per attack, so the marker and the later shot point at the same spot.
    /// </summary>
    Vector3 target_wpos;
    public override void Attack()
    {
        // StartCoroutine runs proc_Attack up to its first yield at once, so trigger_target_pos has
        // already been set for this attack when it is read below.
        base.Attack();
        // A dead unit gets no new marker or target point.
        if (wpai.unit.dead) { return; }
        if (IS_SELF_TARGET)
        {
            target_wpos = wpai.unit.GetBodyCenter();
        }
        else
        {
            // Prefers the battle target's live position. insideUnitCircle has radius 1, so an
            // offset of 2 scatters the point up to 2 units away.
            Vector3 base_pos = wpai.unit.unit_ai.battle_target != null ? wpai.unit.unit_ai.battle_target.transform.position : trigger_target_pos;
            target_wpos = base_pos + (Vector3)UnityEngine.Random.insideUnitCircle * RD_OFFSET;
        }
        marker.Show(wpai.unit.transform.position, target_wpos);
    }
    public override void Trigger()
    {
        if (UPDATE_GP_WHEN_TRIGGER)
        {
            UpdateGunPoint(attacking_setting);
        }
        if (wpai.unit.EVENT_TRIGGER != null)
        {
            wpai.unit.EVENT_TRIGGER();
        }
        // Fires at the marked point rather than at trigger_target. No gun transform is passed.
        wpai.wp_data.sd.TriggerAt(wpai.unit, target_wpos, active_gun_tf.position, null);
        if (VFX_NAME != "")
        {
            if (vef == null) { vef = VEffect.CreateAtPos(VFX_NAME, wpai.unit.GetBodyCenter(), 2.7f); }
            vef.transform.position = wpai.unit.GetBodyCenter();
            vef.Play();
        }
        // Hides the marker once the shot has fired.
        if (marker)
            marker.gameObject.SetActive(false);
    }
    public override void AttackEnd()
    {
        base.AttackEnd();
        // Also hides it when the attack ends, for example after an interrupt.
        if (marker)
            marker.gameObject.SetActive(false);
    }
    protected override void OnMarkerCreate()
    {
        base.OnMarkerCreate();
        marker = CreateCircleMarker();
    }

    protected override void OnMarkerFlicker()
    {
        marker.Fliker();
    }

    protected override void OnMarkerDie()
    {
        // Runs when the owning unit dies, so the marker does not outlive the unit.
        if (marker)
            GameObject.Destroy(marker.gameObject);
    }


}

public class Reloader_Marked_Line : Reloader_Marked
{
    AttackMaker_Line marker;
    Vector3 target_wpos;
    public override void Attack()
    {
        base.Attack();
        // Unlike the circle variant, there is no self-target option and no dead check. The point
        // is the target position plus a random scatter of up to RD_OFFSET.
        target_wpos =
            (wpai.unit.unit_ai.battle_target != null ? wpai.unit.unit_ai.battle_target.transform.position : trigger_target_pos)
            + (Vector3)UnityEngine.Random.insideUnitCircle * RD_OFFSET;
        marker.Show(wpai.unit.transform.position, target_wpos);
    }
    public override void Trigger()
    {
        if (UPDATE_GP_WHEN_TRIGGER)
        {
            UpdateGunPoint(attacking_setting);
        }
        if (wpai.unit.EVENT_TRIGGER != null)
        {
            wpai.unit.EVENT_TRIGGER();
        }
        // Fires at the marked point, with no effect and no gun transform.
        wpai.wp_data.sd.TriggerAt(wpai.unit, target_wpos, active_gun_tf.position, null);
        if (marker)
            marker.gameObject.SetActive(false);
    }
    public override void AttackEnd()
    {
        base.AttackEnd();
        if (marker)
            marker.gameObject.SetActive(false);
    }
    protected override void OnMarkerCreate()
    {
        base.OnMarkerCreate();
        marker = CreateLineMarker();
        // Starts hidden, and Attack shows it.
        marker.gameObject.SetActive(false);

    }

    protected override void OnMarkerFlicker()
    {
        marker.Fliker();
    }

    protected override void OnMarkerDie()
    {
        if (marker)
            GameObject.Destroy(marker.gameObject);
    }
}
