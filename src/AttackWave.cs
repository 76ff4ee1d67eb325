/*
 * Drives a group of units along a node path over the level map toward a chosen target unit, and
 * keeps its minimap icon, pinned icon and path line in step with the group. Create or
 * CreateWithGroup sets up the group, hooks its all-die event and spawns the icons. SetAttackTarget
 * builds node_path from the node nearest the group to the node nearest the target, and
 * MoveToNextPos sends each unit toward the next node. Update advances along the path each frame
 * using game delta time, and UpdateSecond re-checks the target on a slower tick. now_node_ind is
 * the node last reached, the node at now_node_ind + 1 is the current destination, and tobedel
 * marks the wave for removal while OnEnd tears down its visuals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// 敵襲部隊
/// </summary>

public class AttackWave
{
    /// <summary>
    /// Resource names for the path line, minimap icon and pinned icon. CreateWithGroup overwrites
    /// them according to the fraction of the first unit, and an empty group keeps whatever values
    /// are here.
    /// </summary>
    public string vfx_path = "ATTACK_PATH";
    public string vfx_icon = "MINI_WAVE";
    public string vfx_pinned = "PinnedICON";

    public UnitGroup unit_group;
    public STG_Unit target;
    /// <summary>
    /// Ordered node ids from the start node to the end node. SetAttackTarget rebuilds it only when
    /// the target changes.
    /// </summary>
    public List<string> node_path = new List<string>();
    public bool tobedel;
    public GameObject MINI_WAVE;
    public PinnedIcon PINNED_ICON;
    public Action<Vector3> EVENT_ALL_UNIT_DIE;
    public Action<AttackWave> EVENT_REACH_END;
    public Action<AttackWave> EVENT_MOVE_TO_NEXT;

    /// <summary>
    /// Distance between leader_pos and the next node below which the wave counts as having arrived
    /// there.
    /// </summary>
    public float DIS_CHANGE_NODE = 3f;
    /// <summary>
    /// Seconds of game time the wave lingers at a non-road node before advancing. A group with a
    /// single remaining unit skips the wait.
    /// </summary>
    public float WAIT_TIME = 4f;
    /// <summary>
    /// Radius of the random scatter around the next node, given to every unit except the first.
    /// </summary>
    public float RD_OFFSET = 3f;
    /// <summary>
    /// Added to every move destination, so by default units gather one unit below the node.
    /// </summary>
    public Vector2 NODE_OFFSET = Vector2.down;

    public int now_node_ind;
    public bool gen_pickable = true;

    public Vector3 average_pos;
    public Vector3 leader_pos;
    /// <summary>
    /// Counts UpdateSecond calls while the target lives. Above 3 the target is re-issued, and
    /// MoveToNextPos resets the count.
    /// </summary>
    public float bug_fix_timer = 0;
    protected float wait_timer = 0;

    protected LineRenderer attack_path;
    /// <summary>
    /// When false, arriving at a non-road node sets moving to false instead of advancing. The wave
    /// then stays at that node until something calls MoveToNextNode.
    /// </summary>
    public bool auto_next_node = true;
    public bool moving = true;

    protected NavMeshPath path;

    /// <summary>
    /// 輸入參數
    /// </summary>
    public virtual void Create(float sum, UnityEngine.Vector3 pos_start, float r = 1f)
    {
        // Generates an attack group sized by sum from the level data and spawns it around
        // pos_start. Each unit's guard position is pointed at the player base before the group is
        // handed to CreateWithGroup.
        path = new NavMeshPath();

        #region 套用MonsterGen產生兵力就好，略過MONSTER的BD產生

        MonsterGenResult result = MonsterGenAdvanced.GenMonsterGroupComplex(STG.level_data, sum, GROUP_TYPE.ATK);

        unit_group = new UnitGroup_SpeedControl();

        List<STG_Unit> list_unit = MonsterGenAdvanced.CreateGuradUnits(result, pos_start, 3f, 5);

        foreach (STG_Unit u in list_unit)
        {
            if (u.unit_ai)
            {
                u.unit_ai.guard_pos = STG.self.player_base_pos;
            }
            unit_group.AddUnit(u);
        }

        CreateWithGroup(unit_group);

        #endregion
    }

    /// <summary>
    /// 檢查是否還有下一個node，然後指到他
    /// 改變node後要看是否在路上
    /// 如果是路上切換node，就往下切換
    /// 
    /// </summary>
    public virtual void MoveToNextNode()
    {
        // This is set before the index check, so a halted wave resumes even when it is already at
        // the last node.
        moving = true;

        // Advances by at most one node. EVENT_MOVE_TO_NEXT fires only when the newly reached node
        // is not an X_ROAD node, so road nodes between stops pass silently.
        if (now_node_ind < node_path.Count - 1)
        {
            now_node_ind++;
            if (STG.level_data.dic_id_node[node_path[now_node_ind]].type != MapEdPointType.X_ROAD) 
            {
                EVENT_MOVE_TO_NEXT?.Invoke(this);
            }
        }

        // Checked after the increment, so the call that reaches the last index raises
        // EVENT_REACH_END, and so does every later call made while the wave stays there.
        if (now_node_ind == node_path.Count - 1)
        {
            EVENT_REACH_END?.Invoke(this);
        }

        // Move orders are re-issued even at the end, where MoveToNextPos falls back to the
        // target's own position.
        MoveToNextPos();
    }

    public virtual void CreateWithGroup(UnitGroup group)
    {
        // Can be called directly with an existing group. The icon style is taken from units[0].
        path = new NavMeshPath();
        this.unit_group = group;
        // With this subscription, OnUnitAllDied marks the wave for deletion when the group reports
        // that all its units died.
        unit_group.EVENT_ALL_DIE += OnUnitAllDied;

        MapDesign level_design = STG.level_data.map_design;
        if (group.units.Count > 0)
        {
            if (group.units[0].fraction == Fraction.PLAYER)
            {
                vfx_path = "ATTACK_PATH_PLAYER";
                vfx_icon = "MINI_ESCORT";
                vfx_pinned = "PinnedICON_ESCORT";
            }
            else
            {
                vfx_path = "ATTACK_PATH";
                vfx_icon = "MINI_WAVE";
                vfx_pinned = "PinnedICON";
            }
        }

        // UpdatePos moves MINI_WAVE, so the icons have to exist before that call.
        AddFUI();

        UpdatePos();

        now_node_ind = 0;
        wait_timer = 0;

        GlobalEvent.self.EVENT_ATTACK_WAVE_START?.Invoke(this);
    }

    public virtual void AddFUI()
    {
        MINI_WAVE = STG.self.CreateRes(vfx_icon);
        PINNED_ICON = STG.self.CreateRes<PinnedIcon>(vfx_pinned);
        PINNED_ICON.FollowPos(average_pos,true);
    }

    /// <summary>
    /// Replaces both icons with the named resources. It destroys the existing ones first, so it
    /// expects AddFUI to have run.
    /// </summary>
    public void SetFUI(string mini, string pinned)
    {
        GameObject.Destroy(MINI_WAVE);
        GameObject.Destroy(PINNED_ICON.gameObject);

        MINI_WAVE = STG.self.CreateRes(mini);
        PINNED_ICON = STG.self.CreateRes<PinnedIcon>(pinned);
        PINNED_ICON.FollowPos(average_pos, true);
    }

    /// <summary>
    /// The path is recomputed only when the target changes, measured from the nodes nearest the
    /// group centre and the target. Passing the same target again just re-sends move orders and
    /// redraws the line.
    /// </summary>
    public virtual void SetAttackTarget(STG_Unit target_)
    {
        if (target != target_)
        {
            target = target_;
            node_path = STG.level_data.CalPath(STG.level_data.GetNearestNodeId(average_pos), STG.level_data.GetNearestNodeId(target.transform.position));
        }

        MoveToNextPos();
        UpdateAttackPath();
    }

    /// <summary>
    /// Each frame, if the leader is within DIS_CHANGE_NODE of the next node, an X_ROAD node is
    /// passed at once and any other node holds the wave for WAIT_TIME first. Example: with
    /// WAIT_TIME 4 and a game delta of 0.5, the eighth frame in range only reaches 4.0, and the
    /// ninth frame pushes wait_timer to 4.5 and advances.
    /// </summary>
    public virtual void Update()
    {
        // An empty group does nothing here, so the icons stay where they were.
        if (unit_group.units.Count <= 0)
        {
            return;
        }

        if (now_node_ind + 1 < node_path.Count)
        {
            Vector2 next_pos = STG.level_data.GetNodePosById(node_path[now_node_ind + 1]);

            //更換Next_Node 的距離，距離小才改
            if (Vector2.Distance(leader_pos, next_pos) < DIS_CHANGE_NODE)
            {
                //是路就改
                if (STG.level_data.dic_id_node[node_path[now_node_ind + 1]].type == MapEdPointType.X_ROAD)
                {
                    MoveToNextNode();
                }
                else//不是路就等一下下再改
                {
                    wait_timer += STG.game_delta_time;

                    if(wait_timer > WAIT_TIME || unit_group.units.Count == 1)
                    {
                        wait_timer = 0;
                        
                        if (auto_next_node)
                        {
                            MoveToNextNode();
                        }
                        else
                        {
                            moving = false;
                        }
                    }
                }
            }
        }

        UpdatePos();
        PINNED_ICON.FollowPos(average_pos, false);
    }

    /// <summary>
    /// A missing or dead target triggers a new search. A live target is re-issued every fourth
    /// call, because bug_fix_timer must exceed 3, unless MoveToNextPos resets the count in between.
    /// </summary>
    public virtual void UpdateSecond()
    {
        if (unit_group.units.Count <= 0)
        {
            return;
        }

        if (target == null || target.dead)
        {
            ReselectTarget();
        }
        else
        {
            bug_fix_timer++;
            if (bug_fix_timer > 3f)
            {
                bug_fix_timer = 0;
                SetAttackTarget(target);
            }

        }
    }

    /// <summary>
    /// Picks the live entry of player_bd_targets nearest to average_pos. The initial min_dis of
    /// 1000 is replaced by the first candidate, so there is no range limit. If the nearest entry is
    /// not targetable, it is removed from the shared list and no target is set this call, so the
    /// next call searches again.
    /// </summary>
    public virtual void ReselectTarget()
    {
        STG_Unit closest = null;
        float min_dis = 1000;

        foreach (STG_Unit u in STG.self.unit_manager.player_bd_targets)
        {
            if (u == null)
            {
                continue;
            }

            if (u.dead)
            {
                continue;
            }

            float dis = (u.transform.position - average_pos).magnitude;

            if (closest == null)
            {
                closest = u;
                min_dis = dis;
            }
            else
            {
                if (dis < min_dis)
                {
                    closest = u;
                    min_dis = dis;
                }
            }
        }

        if (closest != null)
        {
            if (!closest.targetable)
            {
                STG.self.unit_manager.player_bd_targets.Remove(closest);
            }
            else
            {
                SetAttackTarget(closest);
            }
        }
    }

    /// <summary>
    /// Marks the wave for deletion. Unless gen_pickable is false, it also spawns a pickable at the
    /// position of the unit passed by the event, converted by STG.toWP.
    /// </summary>
    public void OnUnitAllDied(STG_Unit u)
    {
        tobedel = true;

        if (!gen_pickable)
        {
            return;
        }

        Pickable.GenPickable(STG.toWP(u.transform.position), false); ;
    }

    /// <summary>
    /// Destroys the path line and both icons, then reports average_pos to EVENT_ALL_UNIT_DIE and
    /// raises the global end event.
    /// </summary>
    public void OnEnd()
    {
        if (attack_path)
        {
            GameObject.Destroy(attack_path.gameObject);
            attack_path = null;
        }

        GameObject.Destroy(MINI_WAVE);
        GameObject.Destroy(PINNED_ICON.gameObject);

        //單位總陣亡
        if (EVENT_ALL_UNIT_DIE != null)
        {
            EVENT_ALL_UNIT_DIE(average_pos);
        }

        GlobalEvent.self.EVENT_ATTACK_WAVE_END?.Invoke(this);
    }

    /// <summary>
    /// The leader is chosen relative to the next node, or to the target once no node remains, or to
    /// Vector3.zero if there is neither. average_pos is the group mean flattened to z = 0; it also
    /// moves MINI_WAVE, and the path line is redrawn.
    /// </summary>
    public virtual void UpdatePos()
    {
        if (unit_group.units.Count == 0)
        {
            return;
        }

        Vector3 target_pos = Vector3.zero;
        if (node_path != null && now_node_ind <= node_path.Count - 2)
        {
            target_pos = STG.level_data.GetNodePosById(node_path[now_node_ind + 1]);
        }
        else
        {
            if (target)
            {
                target_pos = target.transform.position;
            }
        }

        leader_pos = unit_group.GetLeaderPos(target_pos);

        Vector3 pos = unit_group.GetAvgPos();

        pos.z = 0;

        average_pos = pos;

        MINI_WAVE.transform.position = average_pos;

        UpdateAttackPath();
    }

    /// <summary>
    /// Without a target it searches once and gives up if none is found. Units whose AI already has
    /// a battle target in attack range keep their current orders. units[0] goes to the exact point,
    /// and the others go to random points within RD_OFFSET of it, with each AI's guard position set
    /// to its own point. Example: a next node at (10,4) with the default offset sends the first
    /// unit to (10,3).
    /// </summary>
    public virtual void MoveToNextPos()
    {
        bug_fix_timer = 0f;
        Debug.Log("MoveToNextPos");

        if (target == null)
        {
            ReselectTarget();
            if (target == null)
            {
                return;
            }
        }

        Vector3 next_pos = target.transform.position;

        //有路徑
        if (now_node_ind + 1 < node_path.Count)
        {
            next_pos = STG.level_data.GetNodePosById(node_path[now_node_ind + 1]);
        }

        next_pos += (Vector3)NODE_OFFSET;

        //偏移
        for (int i = 0; i < unit_group.units.Count; i++)
        {
            STG_Unit u = unit_group.units[i];
            if (u != null && (!u.unit_ai || !u.unit_ai.battle_target_in_atk_range))
            {
                if (i == 0)
                {
                    u.move?.MoveTo(next_pos);
                    if (u.unit_ai)
                    {
                        u.unit_ai.guard_pos = next_pos;
                    }
                }
                else
                {
                    Vector2 offset_pos = next_pos + (Vector3)UnityEngine.Random.insideUnitCircle * RD_OFFSET;
                    u.move?.MoveTo(offset_pos);
                    if (u.unit_ai)
                    {
                        u.unit_ai.guard_pos = offset_pos;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Builds the line from the group centre through the remaining nodes, then reverses it so it
    /// runs from the last node back to the group. Example: at index 1 of a five-node path, the
    /// points are node 4, node 3, node 2 and then the centre. The LineRenderer is instantiated from
    /// vfx_path on first use and reused afterwards.
    /// </summary>
    public virtual void UpdateAttackPath()
    {
        if(target == null)
        {
            return;
        }

        if (node_path.Count == 0)
        {
            return;
        }

        List<Vector3> list_positions = new List<Vector3>();
        list_positions.Add(average_pos);
        for (int i = now_node_ind + 1; i < node_path.Count; i++)
        {
            list_positions.Add(STG.level_data.GetNodePosById(node_path[i]));
        }
        list_positions.Reverse();

        if (attack_path == null)
        {
            var res = Resources.Load<GameObject>(vfx_path);
            res.SetActive(true);
            GameObject go = GameObject.Instantiate(res);
            attack_path = go.GetComponent<LineRenderer>();
        }
        attack_path.positionCount = list_positions.Count;
        attack_path.SetPositions(list_positions.ToArray());
    }

    /// <summary>
    /// Returns a ratio of how far the leader has got along the run of X_ROAD nodes around the
    /// current node. It returns 1 at or past the last index, 0 at index 0, and 1 when the two
    /// distances sum to zero.
    /// </summary>
    public virtual float GetProgressToNextNode()
    {
        //在終點的話，進度就是1
        if (now_node_ind >= node_path.Count - 1)
        {
            return 1f;
        }

        //在開頭的話，進度是0
        if (now_node_ind == 0)
        {
            return 0f;
        }

        //計算後面部分的路徑資訊
        float forward_dis = 0f;
        float backward_dis = 0f;

        MapDesignPos pos_c = STG.level_data.dic_id_node[node_path[now_node_ind]];
        Vector2 _now = STG.level_data.GetFlip(pos_c.pos);

        //如果是轉彎中心，往後面查找路徑
        if (pos_c.type == MapEdPointType.X_ROAD)
        {
            Vector2 temp_pos = _now;
            for (int i = now_node_ind - 1; i >= 0; i--)
            {
                MapDesignPos pos_n = STG.level_data.dic_id_node[node_path[i]];
                Vector3 next_pos = STG.level_data.GetFlip(pos_n.pos);
                forward_dis += Vector2.Distance(next_pos, temp_pos);
                temp_pos = next_pos;
                if (pos_n.type != MapEdPointType.X_ROAD)
                {
                    break;
                }
            }
        }

        //計算往前部分的路徑資訊
        Vector2 pos = _now;
        // Sums the path length ahead, up to and including the first non-road node.
        for (int i = now_node_ind + 1; i < node_path.Count; i++)
        {
            MapDesignPos pos_n = STG.level_data.dic_id_node[node_path[i]];
            Vector3 next_pos = STG.level_data.GetFlip(pos_n.pos);
            backward_dis += Vector2.Distance(next_pos, pos);
            pos = next_pos;
            if (pos_n.type != MapEdPointType.X_ROAD)
            {
                break;
            }
        }

        //定位，如果是在要前往的方向的左側或右側，就不需要前進，只要計算與後面的距離即可
        Vector2 next_pos_ = STG.level_data.GetFlip(STG.level_data.dic_id_node[node_path[now_node_ind + 1]].pos);
        // Reading the node at now_node_ind - 1 relies on the earlier return for index 0.
        Vector2 back_pos = STG.level_data.GetFlip(STG.level_data.dic_id_node[node_path[now_node_ind - 1]].pos);
        // The leader's offset from the current node is projected onto the direction of the next
        // node. A positive projection moves that length from the remaining distance to the covered
        // distance; otherwise the projection toward the previous node moves length the other way.
        Vector2 dir = unit_group.GetLeaderPos(next_pos_) - _now;

        float dot_forward = Vector2.Dot((next_pos_ - _now).normalized, dir);
        if (dot_forward > 0)
        {
            forward_dis += dot_forward;
            backward_dis -= dot_forward;
        }
        else
        {
            float dot_backward = Vector2.Dot((back_pos - _now).normalized, dir);
            forward_dis -= dot_backward;
            backward_dis += dot_backward;
        }

        //計算進度
        float total_dis = forward_dis + backward_dis;

        if (total_dis == 0)
        {
            return 1f;
        }

        // Example: 6 covered behind and 4 ahead, with the leader projected 1 toward the next node,
        // gives 7 / (7 + 3) = 0.7.
        float result = forward_dis / (forward_dis + backward_dis);

        return result;

    }
}
