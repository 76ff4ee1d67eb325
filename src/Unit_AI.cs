/*
 * Per-unit AI that chooses, keeps and drops a battle target and hands the rest of the behaviour to
 * a BehavOperator. OnCreateReloader sets things up: it adds the Reloader component for the weapon,
 * then resolves the target preference and behaviour operator by class name through reflection.
 * Each tick, OnGameUpdate updates the reloader, checks the current target for death, range and
 * preference, then runs the operator. TryToSearch rations searches, and FindTarget scores what
 * DoSearch's physics overlap returns. Commands such as OnCmdMove, SetFocusTarget, SpeicalAttack
 * and Interupt change battle_target, focused_fire and guard_pos.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//每個UNIT都有對應一個AI
//AI的生成基於STG_UnitData
public class Unit_AI : MonoBehaviour
{
    public delegate float AI_GetTargetScore(STG_Unit bto, float range);

    /// <summary>
    /// Shared by every Unit_AI, so each class name is looked up with Type.GetType once. Both
    /// TargetPref and BehavOperator names go into this single map.
    /// </summary>
    public static Dictionary<string, System.Type> dic_type = new Dictionary<string, System.Type>();

    /// <summary>
    /// Counts searches run by every instance together; it is only ever incremented.
    /// </summary>
    public static int SearchCount = 0;

    public BehavOperator op;

    [HideInInspector]
    public STG_Unit unit;
    public Reloader reloader;
    public WeaponData wp_data;
    public TargetPref target_ref;

    /// <summary>
    /// True means the target is the unit in battle_target. False means the position in
    /// battle_target_pos, set by the position overload of SpeicalAttack.
    /// </summary>
    public bool battle_target_unit_mode = true;
    /// <summary>
    /// The spot the unit holds. It is set at Init, moved by move commands, and reset to the current
    /// position when focused fire ends with no target.
    /// </summary>
    public Vector3 guard_pos;

    public bool cmd_moving = false;
    public bool force_move = false;

    public STG_Unit battle_target;
    public Vector3 battle_target_pos;

    public bool in_battle = false;
    public bool battle_target_in_atk_range = false;
    /// <summary>
    /// Set by SetFocusTarget. While true, searching is skipped and the target is not dropped for
    /// distance or preference.
    /// </summary>
    public bool focused_fire = false;
    /// <summary>
    /// Makes GetFocus_Atk aim from the reloader's trigger point instead of the battle target.
    /// </summary>
    protected bool is_special_attack = false;

    public Action action_attack_end;

    protected Vector3? last_focus;

    /// <summary>
    /// 紀錄見過的敵人與被見過敵人的時間
    /// </summary>
    public Dictionary<STG_Unit, float> dic_memory = new Dictionary<STG_Unit, float>();

    /// <summary>
    /// Starts at 1, so the first TryToSearch searches at once. With addon 0.25 the sum goes 1.25
    /// (search), 0.5, 0.75, 1.0 (search), so after the first search it runs once every four calls.
    /// </summary>
    private float sum_search = 1;
    /// <summary>
    /// Reused by DoSearch. The returned list is overwritten by the next search, so a caller must
    /// finish with it first.
    /// </summary>
    protected List<STG_Unit> res = new List<STG_Unit>();
    /// <summary>
    /// Buffer for OverlapCircleNonAlloc. It holds 20 and is grown by DoSearch.
    /// </summary>
    protected Collider2D[] temps = new Collider2D[20];

    public virtual void Init(STG_Unit unit_)
    {
        unit = unit_;
        battle_target = null;
        guard_pos = transform.position;
    }

    public virtual void OnRelease()
    {
        op?.OnRelease();
    }

    #region //CREATE REALOADER
    /// <summary>
    /// The order matters. The reloader must exist before GetTargetRef and GetBehavOp, because both
    /// read reloader.sd. The fraction is computed once before subscribing, so target_fraction_final
    /// is valid before any change event.
    /// </summary>
    public virtual void OnCreateReloader()
    {
        var type = wp_data.sd.GetLoaderType();

        if (type == null)
        {
            Debug.LogError("wpai cant find type" + type);
            return;
        }

        Reloader temp = (Reloader)gameObject.AddComponent(type);
        temp.wpai = this;
        temp.wp_data = wp_data;
        temp.Init();
        reloader = temp;

        target_ref = GetTargetRef();
        op = GetBehavOp();

        //先更新一次fraction
        wp_data.UpdateTargetFraction();
        //監聽fraction change
        unit.TARGET_FRACTION_CHANGE += OnFractionChange;
    }

    /// <summary>
    /// An empty preference falls back to TargetPref_NORMAL. Only the Type lookup is cached; every
    /// call creates a new instance, bound to this unit.
    /// </summary>
    public TargetPref GetTargetRef()
    {
        string name = "TargetPref_NORMAL";
        if (reloader.sd.target_prefrence != "")
        {
            name = "TargetPref_" + reloader.sd.target_prefrence;
        }

        //許多unit會用同一個class,不需要每個unit都去生成一個對象
        TargetPref res;
        if(!dic_type.ContainsKey(name))
        {
            Type temp = Type.GetType(name);
            dic_type.Add(name, temp);
        }

        res = (TargetPref)Activator.CreateInstance(dic_type[name]);

        if (res != null)
        {
            res.unit = unit;
            return res;
        }

        Debug.LogError("CAN NOT FIND CLASS FROM " + name);
        return null;
    }

    /// <summary>
    /// A null or empty po_ai name falls back to BehaveOP_NONE. ai is assigned before SetBehav so
    /// the operator can reach this AI while setting up.
    /// </summary>
    public BehavOperator GetBehavOp()
    {
        string name = "BehaveOP_NONE";
        if (reloader.sd.po_ai.name != null && reloader.sd.po_ai.name != "")
        {
            name = "BehaveOP_" + reloader.sd.po_ai.name;
        }

        //許多unit會用同一個class,不需要每個unit都去生成一個對象
        BehavOperator res;
        if (!dic_type.ContainsKey(name))
        {
            Type temp = Type.GetType(name);
            dic_type.Add(name, temp);
        }

        res = (BehavOperator)Activator.CreateInstance(dic_type[name]);

        if (res != null)
        {
            res.ai = this;
            res.SetBehav();
            return res;
        }

        Debug.LogError("CAN NOT FIND CLASS FROM " + name);
        return null;
    }
    #endregion

    /// <summary>
    /// The reloader updates before any early return, so it keeps advancing even while the unit is
    /// animating or dead. A target is dropped at once if the weapon cannot afford an attack.
    /// </summary>
    public virtual void OnGameUpdate()
    {
        if (reloader)
        {
            reloader.UpdateReloader();
            if (!reloader.CanAffordAttack())
            {
                battle_target = null;
            }
        }

        if (unit == null)
        {
            return;
        }

        if (unit.unit_ai == null)
        {
            //被釋放
            return;
        }

        //動畫中
        if (unit.activating)
        {
            return;
        }

        //死亡中
        if (unit.dead)
        {
            return;
        }

        //CHECK TARGET
        if (battle_target)
        {
            if (battle_target.dead)
            {
                battle_target = null;
            }
            else if (!battle_target.targetable)
            {
                battle_target = null;
            }
        }

        //check dis
        if (battle_target)
        {
            // GetDisToTarget measures to the target's edge, not its centre.
            battle_target_in_atk_range = GetDisToTarget() <= wp_data.attack_range.value;

            // The target is dropped beyond 1.2 times the sense range. With sense 10 and attack 6,
            // that is beyond 12. Focused fire is exempt.
            if (GetDisToTarget() > GetActiveSenseRange() * 1.2f && !focused_fire)
            {
                //目標太遠放棄
                battle_target = null;
            }
        }
        else
        {
            battle_target_in_atk_range = false;
            if (focused_fire)
            {
                // Leaving focused fire with nothing to shoot makes the unit guard where it now
                // stands instead of its old post.
                guard_pos = unit.transform.position;
            }
            focused_fire = false;
        }

        //檢查在射程內的目標 是否為攻擊偏好
        if (battle_target_in_atk_range && !focused_fire)
        {
            // An invalid target also skips op.Update for this tick.
            if (!target_ref.CanTarget(battle_target))
            {
                //目標無效
                battle_target = null;
                return;
            }

            //如果交戰目標分數只剩懲罰,則放棄目標
            if (target_ref.GetTargetScore(battle_target, GetActiveSenseRange()) < 0)
            {
                battle_target = null;
            }
        }

        op?.Update();
    }

    /// <summary>
    /// 特殊攻擊
    /// </summary>
    /// <param name="target"></param>
    /// <param name="on_attack_end"></param>
    public void SpeicalAttack(STG_Unit target, Action on_attack_end = null)
    {
        if (unit.activating)
        {
            //動畫中
            return;
        }

        // battle_target is set before reloader.Attack because the reloader reads
        // unit_ai.battle_target during Attack, as the marked reloaders do.
        battle_target_unit_mode = true;
        battle_target = target;
        reloader.Attack();
        action_attack_end = on_attack_end;
        //攻擊的時候停止移動
        if (unit.move != null)
        {
            unit.move.Stop();
        }

        is_special_attack = true;
    }

    public void SpeicalAttack(Vector3 target_pos, Action on_attack_end = null)
    {
        if (unit.activating)
        {
            //動畫中
            return;
        }

        // Position mode: the reloader aims at battle_target_pos rather than at a unit.
        battle_target_unit_mode = false;
        battle_target_pos = target_pos;
        reloader.Attack();
        action_attack_end = on_attack_end;
        //攻擊的時候停止移動
        if (unit.move != null)
        {
            unit.move.Stop();
        }

        is_special_attack = true;
    }

    /// <summary>
    /// The focus is chosen in order of priority: special attack, then an attack in progress, then
    /// the battle target, then null.
    /// </summary>
    public Vector3? GetFocus_Atk()
    {
        //特殊攻擊
        if (is_special_attack)
        {
            var dir = (reloader.trigger_target_pos - unit.transform.position);
            // y is forced to -1, so the focus sits one unit below the unit, shifted toward the
            // trigger point in x. A unit at (0,0) with its trigger at (3,5) gives a focus of
            // (3,-1).
            dir.y = -1;
            last_focus = unit.transform.position + dir;
            return unit.transform.position + dir;
        }

        //是否正在攻擊
        if (reloader != null && reloader.IsDuringAttack())
        {
            return reloader.trigger_target_pos;
        }

        //目前有敵人
        if (battle_target!=null)
        {
            last_focus =  battle_target.transform.position;
            return battle_target.transform.position;
        }
        return null;
    }

    /// <summary>
    /// Only records the destination and clears targeting. MoveTo is not called here. The checks
    /// refuse the command while the unit is dead or animating, during an attack with ATTACK_LOCK,
    /// without a mover, for drones, or when commands are ignored.
    /// </summary>
    public virtual void OnCmdMove(Vector3 wpos, bool force_move_ = false)
    {
        if (unit.dead)
        {
            return;
        }

        //動畫中
        if (unit.activating)
        {
            return;
        }

        //正在攻擊中時不接受移動命令
        if (reloader && reloader.ATTACK_LOCK && reloader.IsDuringAttack())
        {
            return;
        }

        if (unit.move == null)
        {
            return;
        }

        //跳過具有無人機介面的單位
        if (unit.move is IDrone)
        {
            return;
        }

        if (unit.ignore_command)
        {
            return;
        }

        cmd_moving = true;
        guard_pos = wpos;
        force_move = force_move_;

        focused_fire = false;
        battle_target = null;

        //若沒在後搖狀態會開始後搖
        reloader?.StartBackSwing();

        unit.EVENT_BACKSWING?.Invoke();
    }

    public void Interupt()
    {
        if (unit.activating)
        {
            //動畫中
            return;
        }

        // Clears targeting and interrupts the reloader. The early return above leaves everything
        // unchanged while the unit is animating.
        focused_fire = false;
        battle_target = null;
        reloader?.Interupt();
    }

    public void SetFocusTarget(STG_Unit target)
    {
        if (unit.activating)
        {
            //動畫中
            return;
        }

        // A null target_ref lets any unit be focused.
        if (target_ref == null || target_ref.CanTarget(target))
        {
            //可以攻擊目標
            battle_target = target;
            // Focusing cancels command movement and refreshes the memory time that ITERATE scores
            // by.
            cmd_moving = false;
            focused_fire = true;
            if (dic_memory.ContainsKey(battle_target))
            {
                dic_memory[battle_target] = Time.time;
            }
            else
            {
                dic_memory.Add(battle_target, Time.time);
            }
        }
        else
        {
            //不可以攻擊，則移動到對方旁邊
            Vector2 dir = unit.transform.position - target.transform.position;
            float dis = dir.magnitude;
            if (dis > 5)
            {
                dis = 5;
            }
            // The distance is capped at 5, then scaled by a random 1 to 1.2. A unit 8 away ends up
            // 5 to 6 units from the target, and one 3 away ends up 3 to 3.6 units away.
            var tar_pos = target.transform.position + (Vector3)dir.normalized * dis * UnityEngine.Random.Range(1f, 1.2f);

            if (unit.move)
            {
                unit.move.MoveTo(tar_pos);
            }
        }
    }

    private void OnFractionChange()
    {
        wp_data.UpdateTargetFraction();
    }

    public void TryToSearch(float addon)
    {
        // No searching while the weapon cannot afford an attack, during a target-locked attack, or
        // in focused fire, so sum_search does not build up in those states.
        if (!reloader.CanAffordAttack())
        {
            return;
        }

        //正在攻擊中時不索敵
        if (reloader.TARGET_LOCK && reloader.IsDuringAttack())
        {
            return;
        }

        //集火時不索敵
        if (focused_fire)
        {
            return;
        }

        sum_search += addon;
        if (sum_search >= 1)
        {
            sum_search -= 1;
            SearchCount++;
            FindTarget(GetActiveSenseRange());
        }
    }

 
    /// <summary>
    /// Only strictly positive scores count. On a tie the unit found first is kept. It returns
    /// whether a target was set.
    /// </summary>
    private bool FindTarget(float range)
    {
        float max = float.MinValue;
        STG_Unit bto = null;
        
        foreach (var item in DoSearch(range))
        {
            float this_cost = target_ref.GetTargetScore(item, range);

            if (this_cost > 0 && this_cost > max)
            {
                max = this_cost;
                bto = item;
            }
        }

        if (bto != null)
        {
            // A new best candidate replaces the current target, and its memory time is refreshed.
            battle_target = bto;
            //更新記憶
            if (dic_memory.ContainsKey(battle_target))
            {
                dic_memory[battle_target] = Time.time;
            }
            else
            {
                dic_memory.Add(battle_target, Time.time);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// 搜尋目標
    /// </summary>
    /// <param name="range"></param>
    /// <returns></returns>
    private List<STG_Unit> DoSearch(float range)
    {
        res.Clear();
        //索敵目標
        var cols1_ = temps;
        // Only layers in target_lm are hit, and at most temps.Length colliders are returned.
        int count_ = Physics2D.OverlapCircleNonAlloc(transform.position, range, cols1_, wp_data.target_lm);

        for (int i = 0; i < count_; i++)
        {
            STG_Unit bto = cols1_[i].GetComponent<STG_Unit>();

            if (bto == null)
            {
                continue;
            }

            //don't target no col
            if (bto.no_collider)
            {
                continue;
            }

            //don't target untargetable
            if (!bto.targetable)
            {
                continue;
            }

            //don't targeting neutral
            if (bto.neutral)
            {
                continue;
            }

            //don't targeting dead
            if (bto.dead)
            {
                continue;
            }

            //don't target self
            if (bto == unit)
            {
                continue;
            }

            res.Add(bto);
        }

        //陣列已滿時擴充
        if (count_ >= temps.Length && temps.Length < 100)
        {
            temps = new Collider2D[temps.Length * 2];
        }

        return res;
    }

    /// <summary>
    /// 取得出現交戰目標的最長距離
    /// </summary>
    /// <returns></returns>
    private float GetActiveSenseRange()
    {
        // Whichever of sense and attack range is larger, so a unit never senses less than it can
        // hit.
        return Mathf.Max(wp_data.sense_range.value, wp_data.attack_range.value);
    }

    public float GetDisToTarget()
    {
        if (battle_target == null)
        {
            return 0;
        }

        Vector3 dir = battle_target.transform.position - unit.transform.position;
        dir.z = 0;

        // Returns 0 with no target. Otherwise it is the centre distance minus the target's size: 3
        // away with size 1 gives 2, and the result is negative when overlapping.
        return dir.magnitude - battle_target.sd.size;
    }

    //取得與駐留位置的距離
    public float GetDisToGuard(Vector3 wp)
    {
        // Distance in the XY plane only.
        Vector3 dir = wp - guard_pos;
        dir.z = 0;
        return dir.magnitude;
    }

    public float GetDisToCMDPOS(Vector3 wp)
    {
        // Measured to the shared command position, not to this unit's guard_pos.
        Vector3 dir = wp - STG.self.command.cur_cmd_pos;
        dir.z = 0;
        return dir.magnitude;
    }
}
