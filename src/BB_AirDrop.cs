/*
 * Scripted level events ("beacons") built on LevelBehaviour: an air drop of monsters onto a random
 * player target, a metal levy, an escort train with station stops, attacks on that train, a cooler
 * charge, a solar-laser countdown, attack waves that add one named unit, and a control-point tug
 * of war. Each class reads its settings from po in Prepare and then reacts through Warn, PreDo,
 * Do, Update and End. Each class reaches shared game state through STG.self and host.level, and
 * most of them draw a progress bar taken from host.level.sp_ui. BB_Escort owns the train's
 * escort_wave. BB_Escort_Next and BB_Escort_Atk_Wave find that BB_Escort instance and drive or
 * target its wave.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 当前城邦空投生成信标
/// </summary>
public class BB_AirDrop : LevelBehaviour
{
    /// <summary>
    /// Collects every dropped unit; when the last one is created, the group becomes one AttackWave.
    /// </summary>
    public UnitGroup group;
    public MonsterGenResult res;
    private float air_drop_timer;
    /// <summary>
    /// Index of the next entry of res.units to drop; reaching res.units.Count ends the behaviour.
    /// </summary>
    private int drop_ind;
    private AttackWave wave;
    private Vector2 spawn_point;
    string vfx = "U_DROPPOD_BUG_S";

    //不同的立即空投，需要不同的间隔
    public float drop_interval = 0.2f;

    public override void Prepare()
    {
        base.Prepare();

        // Overrides the field's default with the configured value, which is an empty string when
        // "vfx" is absent.
        vfx = po.GetAsString("vfx", "");

        if (host.level.wave_nodes.Count > 0)
        {
            attack_source_node = host.level.wave_nodes[0];
        }
    }

    public override void Update()
    {
        base.Update();

        //引导阶段
        if (!started)
        {
            var txt = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LEVEL_ACTION", "hint_air_drop");
            STG.self.ui.boss_text.SetWarningText(host, txt, timer, time_prepare, attack_source_node);
        }

        // This check also runs after started, so while no target has been found it retries
        // selection every frame.
        if(timer <= 40f && attack_target==null)
        {
            SelectRDTarget(attack_source_node);
            show_attackPath = true;
            show_attackTargetDirect = true;
        }

        if (started)//空投正式开始
        {
            var txt = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LEVEL_ACTION", "text_do_air_drop");
            STG.self.ui.boss_text.SetWarningText(host, txt, -1,-1, attack_source_node);

            air_drop_timer -= STG.game_delta_time;
            // Do sets air_drop_timer to -1, so the first unit drops on the first started frame.
            // Later drops are paced by the interval added below, not by a reset, so any leftover
            // time carries into the next wait.
            if (air_drop_timer <= 0 && drop_ind < res.units.Count)
            {
                //生成怪物方法
                Vector3 next_pos = spawn_point + UnityEngine.Random.insideUnitCircle * 2f;
                SpawnNextUnit(next_pos);

                //生成空投动画
                if (attack_source_node != null && attack_source_node.core_unit != null)
                {
                    // With a live core unit on the source node, its weapon reload value spaces the
                    // drops, and its special attack plays at the landing point. Without one, the
                    // fixed drop_interval is used.
                    air_drop_timer += attack_source_node.core_unit.wp_data.reload.value;

                    //矿区空投动画播放
                    attack_source_node.core_unit.unit_ai.SpeicalAttack(next_pos, null);
                }
                else
                {
                    air_drop_timer += drop_interval;
                }
            }
        }
    }

    public override void Warn()
    {
        base.Warn();
        STG.self.ui.imp_note.Show("", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LEVEL_ACTION", "text_warn_air_drop"));
    }

    public override void Do()
    {
        base.Do();
        STG.self.ui.imp_note.Show("", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LEVEL_ACTION", "text_do_air_drop"));

        if(attack_source_node != null && attack_source_node.core_unit != null)
            STG.self.event_cam.Show(attack_source_node.core_unit.GetBodyCenter());

        // "num" sets the budget of the generated group, and drop_ind restarts at zero for the new
        // list.
        var p = po.GetAsFloat("num", 0);
        res = MonsterGenAdvanced.GenMonsterGroupComplex(STG.level_data, p, GROUP_TYPE.ATK);
        air_drop_timer = -1;
        drop_ind = 0;
        group = new UnitGroup();
    }

    /// <summary>
    /// 随机目标的选择
    /// </summary>
    public void SelectRDTarget(MapNode source_node)
    {
        // Candidates are player units that have a collider and are targetable. Important units get
        // weight 1 and core units weight 3; a unit that is both is added twice, once with each
        // weight.
        WeightedList<STG_Unit> wl = new WeightedList<STG_Unit>();
        foreach (var item in STG.self.unit_manager.all.Keys)
        {
            if (item.fraction == Fraction.PLAYER && !item.no_collider && item.targetable)
            {
                if (item.important)
                {
                    wl.Add(item, 1f);
                }
                if (item.is_core_unit)
                {
                    wl.Add(item,3f);
                }
            }
        }
        attack_target = wl.Get();

        if (attack_target != null)
        {
            // The attack path is only the node nearest the target, which is what the path display
            // shows.
            var fn = STG.level_data.GetNearestNodeId(attack_target.transform.position);
            attack_path = new List<string>(){ fn };
            spawn_point = attack_target.transform.position;

            // The landing point is moved to a random cell returned by BreathSimple around the
            // target's grid cell. If that returns null or nothing, the drop lands on the target's
            // own position.
            var lst = STG.self.map_manager.BreathSimple(STG.toGrid(spawn_point), 7, 5);
            if(lst != null && lst.Count > 0)
            {
                spawn_point = lst[UnityEngine.Random.Range(0, lst.Count)].toVector();
            }

        }
    }

    public void SpawnNextUnit(Vector3 wpos)
    {
        // drop_ind is advanced before the creation effect runs, so End is called as soon as the
        // last unit is dispatched, before that unit exists.
        var unit = res.units[drop_ind];
        drop_ind++;

        if (drop_ind >= res.units.Count)
        {
            End();
        }

        STG.self.DoUnitCreateFX(wpos, (cpos) =>
        {
            group.AddUnit(MonsterGenAdvanced.CreateUnit(wpos, unit));

            // The callback reads drop_ind when it runs, not when it was scheduled. The first
            // callback to run after the last unit was dispatched builds the wave, and the null
            // check keeps it to one wave.
            if(drop_ind >= res.units.Count && wave == null)
            {
                wave = new AttackWave();
                wave.CreateWithGroup(group);
                wave.node_path = attack_path;
                STG.self.bosses.AddWave(wave);

                // When every unit of the group has died, a pickable spawns at the position of the
                // unit passed to the event.
                group.EVENT_ALL_DIE += (u) =>
                {
                    Pickable.GenPickable(u.transform.position);
                };
            }

        }, vfx);
    }
}

/// <summary>
/// 矿区资源征用信标
/// </summary>
public class BB_MetalTake:LevelBehaviour
{
    /// <summary>
    /// Metal owed by the player; 0 when "num" is missing.
    /// </summary>
    float metal;
    /// <summary>
    /// Metal taken so far during the levy, plus the shortfall charged to the base as damage
    /// (abs_ghp), over the elapsed levy time (abs_timer).
    /// </summary>
    float abs_metal = 0;
    float abs_ghp = 0;
    float abs_timer;
    string unit;
    string vfx;
    STG_Unit metal_taker;
    string str_hint;
    /// <summary>
    /// Set by Do; from then on Update drains metal each frame until Finish.
    /// </summary>
    bool done;
    UI_LEVEL_SP_2_2 bar_metal;

    public override void Prepare()
    {
        base.Prepare();
        metal = po.GetAsFloat("num", 0);
        unit = po.GetAsString("unit", "");
        vfx = po.GetAsString("vfx");

        str_hint = string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_MINING", "text_metal_mission"), ConstData.Wrap_Metal(metal.ToString("0")));
        time_warn = 25f;

        bar_metal = host.level.sp_ui as UI_LEVEL_SP_2_2;
    }

    public override void Update()
    {
        base.Update();

        // While the countdown is positive, the warning and the metal bar show the time left and
        // the player's metal against the demand; after that both are hidden.
        if(timer > 0)
        {
            STG.self.ui.boss_text.SetWarningText(host, str_hint, timer,time_prepare, attack_source_node);

            if(bar_metal != null)
            {
                bar_metal.gameObject.SetActive(true);
                bar_metal.SetDes(ConstData.GetTimeString(timer));
                bar_metal.SetMetalDes(STG.self.metal, metal);
            }
        } 
        else
        {
            STG.self.ui.boss_text.RemoveWarningText(host);
            if(bar_metal != null)
            {
                bar_metal.gameObject.SetActive(false);
            }
        }

        if (done)
        {
            if (abs_metal < metal)
            {
                abs_timer += STG.game_delta_time;
                var last_val = abs_metal;
                // The total taken rises linearly to metal over 3 seconds, and each frame removes
                // only the increase. Example: metal 300, abs_timer going from 1.0 to 1.1 moves
                // abs_metal from 100 to 110, so delta is 10.
                abs_metal = Mathf.Lerp(0, metal, abs_timer/3f);

                var delta = abs_metal - last_val;
                // If the player cannot cover delta, the rest is dealt as damage to the player base
                // and added to abs_ghp. Example: delta 10 with 4 metal leaves metal 0 and deals 6
                // damage. The behaviour is marked for deletion once ghp drops below zero.
                if(STG.self.metal> delta)
                {
                    STG.self.metal -= delta;
                }
                else
                {
                    delta -= STG.self.metal;
                    abs_ghp += delta;
                    STG.self.metal = 0;
                    STG.self.OnCoreUnitDam(host.level.player_base, delta);

                    if(STG.self.ghp < 0)
                    {
                        tobedel = true;
                    }
                }
            }
            else
            {
                // Lerp clamps at metal, so this is reached once abs_timer hits 3 seconds. A demand
                // of 0 finishes on the first update after Do.
                Finish();
            }
        }

    }

    public override void Warn()
    {
        base.Warn();
        var txt = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_MINING", "text_warn_metal");
        // When this is the last action of the logic, the last-levy notice is added to the warning.
        if(host.bb_ind + 1 >= host.sd_level_action.actions.Count)
        {
            txt += SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_MINING", "text_warn_last");
        }
        STG.self.ui.dialogue.Show(txt);
        // The collector spawns as a player unit at (half the map width, 1) and walks to just above
        // the player base. PreDo and GoAway use this unit.
        metal_taker = STG.self.CreateUnitFromSD(unit, Vector2.up + Vector2.right * (host.level.GetMapSize().x / 2f), Fraction.PLAYER);
        metal_taker.unit_ai.guard_pos = STG.self.player_base_pos + Vector2.up;
        metal_taker.move.MoveTo(metal_taker.unit_ai.guard_pos);
    }

    public override void PreDo()
    {
        base.PreDo();
        STG.self.event_cam.Show(metal_taker.transform.position);
    }
    public override void Do()
    {
        base.Do();
        done = true;
        abs_timer = 0;
        abs_metal = 0;
        abs_ghp = 0;
    }

    public void Finish()
    {
        var txt = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_MINING", "text_mission_done");
        if(abs_ghp > 0)
        {
            // The message reports metal shortfall paid in base health, only when any was charged.
            txt += string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_MINING", "text_mission_pay"), abs_ghp, ConstData.ICON_GHP);
        }

        if(host.bb_ind + 1 < host.sd_level_action.actions.Count)    
        {
            txt += string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_MINING", "text_mission_left"), host.sd_level_action.actions.Count - host.bb_ind - 1);
        }
        
        STG.self.ui.dialogue.Show(txt);

        //修改主线任务进度
        host.level.main_mission_progress = (float)host.bb_ind / (float)host.sd_level_action.actions.Count;
        End();
    }

    public override void End(bool start_next = true)
    {
        base.End(start_next);
        // Ending for any reason sends the collector away.
        GoAway();
    }

    public void GoAway()
    {

        if (metal_taker == null)
            return;

        // The collector heads in a random direction to half the map's diagonal length. It is
        // killed when its movement stops, since the handler is attached to EVENT_STOP.
        metal_taker.unit_ai.guard_pos = UnityEngine.Random.insideUnitCircle.normalized * host.level.GetMapSize().magnitude / 2f;
        metal_taker.move.MoveTo(metal_taker.unit_ai.guard_pos);

        //到达远处后销毁
        metal_taker.move.EVENT_STOP += () =>
        {
            metal_taker.Die(true);
        };
    }
}

/// <summary>
/// 资源运输护送信标
/// </summary>
public class BB_Escort : LevelBehaviour
{
    /// <summary>
    /// Node ids of the escort route, taken from the escort level data.
    /// </summary>
    public List<string> path;
    public STG_Unit train;
    string sd_escort;
    UI_LEVEL_SP_2_3 bar_train;
    public AttackWave_ESCORT escort_wave;
    /// <summary>
    /// Index of the station the train last left; -1 until the first move, which keeps the bar at
    /// zero.
    /// </summary>
    public int cur_station_ind = -1;
    public override void Prepare()
    {
        base.Prepare();
        sd_escort = po.GetAsString("sd", "");

        if (host.level is LevelData_LAVA_Escort)
        {
            path = (host.level as LevelData_LAVA_Escort).escort_path;
            bar_train = (host.level as LevelData_LAVA_Escort).bar_train;
        }
        else
        {
            Debug.LogError("LevelData类型错误");
        }
    }

    public override void Warn()
    {
        base.Warn();
    }

    public override void PreDo()
    {
        base.PreDo();
        // The train spawns as a player unit at the flipped position of the first path node.
        var wpos = host.level.GetFlip(host.level.dic_id_node[path[0]].pos);

        train = STG.self.CreateUnitFromSD(sd_escort, wpos, Fraction.PLAYER);

        UnitGroup_SpeedControl train_group = new UnitGroup_SpeedControl();
        train_group.AddUnit(train);

        escort_wave = new AttackWave_ESCORT();
        escort_wave.target = train;
        escort_wave.node_path = path;
        // Automatic advance is off; the train waits at each station until BB_Escort_Next calls
        // MoveToNextNode.
        escort_wave.auto_next_node = false;
        escort_wave.WAIT_TIME = 0f;
        escort_wave.RD_OFFSET = 0;
        // The wave is built with the train as both its target and its only group member. It is
        // added to the bosses only in Do.
        escort_wave.CreateWithGroup(train_group);

        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_ESCORT", "dialogue_escort"));
        bar_train.Show();
        STG.self.event_cam.Show(train);

        //事件监听
        escort_wave.EVENT_REACH_END += OnWaveEnd;
        escort_wave.EVENT_REACH_STATION += OnStation;
        escort_wave.EVENT_MOVE_TO_NEXT += OnNext;
    }

    public override void Do()
    {
        base.Do();
        bar_train.SetAsState(0);

        STG.self.bosses.AddWave(escort_wave, false);
        // The next behaviour starts at once, so the escort keeps running while later actions of
        // this logic play.
        host.StartNextBB();
    }

    //结束事件，只应调用一次，调用关闭事件监听
    public void OnWaveEnd(AttackWave wave)
    {
        // The identity check ignores other waves; unsubscribing here makes the end handling run
        // once.
        if(wave == escort_wave)
        {
            escort_wave.EVENT_REACH_END -= OnWaveEnd;
            (host.level as LevelData_LAVA_Escort).OnEscortEnd();
            End();
        }
    }

    public void OnNext(AttackWave wave)
    {
        // Fired each time the train leaves a station, moving the progress segment forward.
        cur_station_ind++;
    }

    public void OnStation(AttackWave wave)
    {
        bar_train.SetAsState(1);
    }

    public override void Update()
    {
        base.Update();
        if (this.cur_station_ind >= 0)
        {
            // Each station gap is an equal share of the bar, with actions.Count - 1 gaps. Example:
            // 5 actions, cur_station_ind 1, halfway to the next node gives Lerp(0.25, 0.5, 0.5) =
            // 0.375.
            var t1 = (float)cur_station_ind / (float)(host.sd_level_action.actions.Count - 1);
            var t2 = (float)(cur_station_ind + 1) / (float)(host.sd_level_action.actions.Count - 1);
            bar_train.SetProgress(Mathf.Lerp(t1, t2, escort_wave.GetProgressToNextNode()));
            // Mission progress is read back from the bar's fill amount.
            host.level.main_mission_progress = bar_train.img_bar.fillAmount;
        } 
        else
        {
            bar_train.SetProgress(0);
        }
    }
}

/// <summary>
/// 护送库存清空信标
/// </summary>
public class BB_Escort_Next : LevelBehaviour
{
    BB_Escort escort;
    UI_LEVEL_SP_2_3 bar_train;

    public override void Prepare()
    {
        base.Prepare();
        // There is no break, so if several BB_Escort entries exist the last one in bb_list is
        // used.
        foreach (var item in host.bb_list) {
            if(item is BB_Escort)
            {
                escort = item as BB_Escort;
            }
        }

        if(escort == null)
        {
            Debug.LogError("护送任务搜索失败");
        }

        // The escort level's train bar is reached through host.level directly.
        bar_train = (host.level as LevelData_LAVA_Escort).bar_train;
    }

    public override void Update()
    {
        base.Update();
        if(timer > 0)
        {
            STG.self.ui.boss_text.SetWarningText(this, SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_ESCORT", "text_escort_next"), timer, time_prepare, attack_source_node);
            // While counting down, the train bar's timer text shows the wait before the train
            // departs.
            bar_train.SetTimerText(ConstData.GetTimeString(timer));
        }
    }

    public override void Warn()
    {
        base.Warn();
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_ESCORT", "text_warn_next"));
    }

    public override void PreDo()
    {
        base.PreDo();
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_ESCORT", "text_do_next"));
    }

    public override void Do()
    {
        base.Do();
        bar_train.SetAsState(0);
        // Do starts the train toward its next station and ends this behaviour at once.
        // OnReachStation stays subscribed after End and detaches itself on the first arrival.
        escort.escort_wave.MoveToNextNode();
        escort.escort_wave.EVENT_REACH_STATION += OnReachStation;

        End();
    }

    public void OnReachStation(AttackWave wave)
    {
        escort.escort_wave.EVENT_REACH_STATION -= OnReachStation;
        bar_train.SetAsState(1);

        // On arrival, an optional "action" starts a new LevelLogic from that level action and adds
        // it to the level's running logics.
        var action = po.GetAsString("action");
        if (!string.IsNullOrEmpty(action))
        {
            LevelLogic l = new LevelLogic();
            l.level = host.level;
            l.Init(SDBase<SD_Level_Action>.dic[action]);
            host.level.logics.Add(l);
        }
    }

    public override void End(bool start_next = true)
    {
        base.End(start_next);
        // After this behaviour ends, the timer text changes to the "escorting" label.
        bar_train.SetTimerText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_ESCORT", "text_escorting"));
    }
}

public class BB_Escort_Atk_Wave : LevelBehaviour
{
    BB_Escort escort;
    Vector2 start_pos;
    AttackWave wave;
    UnitGroup_SpeedControl group;

    public override void Prepare()
    {
        base.Prepare();
        // Every running logic of the level is searched and the first BB_Escort found wins. The
        // outer break stops the search at the first logic that has one.
        foreach (var l in host.level.logics)
        {
            foreach (var bb in l.bb_list)
            {
                if (bb is BB_Escort)
                {
                    escort = bb as BB_Escort;
                    break;
                }
            }
            if (escort != null)
                break;
        }
         
        if (escort == null)
        {
            Debug.LogError("护送任务搜索失败");
        }
        // Fixed PreDo lead time of 1.5 so the drop pods land before Do builds the wave.
        time_predo = 1.5f;
    }

    public override void Update()
    {
        base.Update();
        if (timer > 0)
        {
            STG.self.ui.boss_text.SetWarningText(this, SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LEVEL_ACTION", "text_attackwave"), timer, time_prepare, attack_source_node);
        }
    }
    public override void Warn()
    {
        base.Warn();
        STG.self.ui.imp_note.Show("", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_ESCORT", "text_enemy_attack"));

        //规划行动路线
        var atk_point = FindPointCloseToEnemy(3f);
        if (atk_point == null)
        {
            atk_point = host.level.dic_id_node[escort.escort_wave.node_path[escort.escort_wave.node_path.Count - 1]];
        }
        start_pos = host.level.GetFlip(atk_point.pos);

        // The attackers path from their start node to the node the train is at when Warn runs.
        string target = escort.escort_wave.node_path[escort.escort_wave.now_node_ind];
        attack_path = host.level.CalPath(atk_point.node_id, target);
        attack_target = escort.train;

        show_attackPath = true;
        is_path_prepare_mode = true;
    }

    public override void PreDo()
    {
        base.PreDo();
        group = new UnitGroup_SpeedControl();
        var k = po.GetAsFloat("num", 0);
        var res = MonsterGenAdvanced.GenMonsterGroupComplex(host.level, k, GROUP_TYPE.ATK);
        foreach (var item in res.units)
        {
            var gen_u = item;
            // Each generated unit gets its own drop-pod effect at start_pos and appears within 4
            // units of the position handed to the callback.
            STG.self.DoUnitCreateFX(start_pos, (wpos) =>
            {
                wpos = wpos + UnityEngine.Random.insideUnitCircle * 4f;

                STG_Unit u = MonsterGenAdvanced.CreateUnit(wpos, gen_u);
                group.AddUnit(u);

            }, "U_DROPPOD_LAVA_S");
        }
        STG.self.ui.imp_note.Show("", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_ESCORT", "text_enemy_attack_start"));
    }

    public override void Do()
    {
        base.Do();
        wave = new AttackWave();
        // The wave targets the train and follows the path planned in Warn.
        wave.target = escort.train;
        wave.node_path = attack_path;
        wave.CreateWithGroup(group);
        STG.self.bosses.AddWave(wave);
        End();
    }

    /// <summary>
    /// 搜索护送任务附近有怪物的点
    /// </summary>
    public MapDesignPos FindPointCloseToEnemy(float max_range)
    {
        // Nodes are searched from the train's current node forward, and the first path node within
        // range of any monster spawn point wins. On a null result Warn uses the last path node.
        for (int i = escort.escort_wave.now_node_ind; i < escort.escort_wave.node_path.Count; i++)
        {
            var p = escort.escort_wave.node_path[i];
            var d_p = host.level.dic_id_node[p];
            foreach (var node in host.level.dic_id_node.Values)
            {
                if (node.type == MapEdPointType.X_MONSTER || node.type == MapEdPointType.X_MONSTER_M || node.type== MapEdPointType.X_MONSTER_S)
                {
                    // Both positions are unflipped design positions, unlike start_pos, which
                    // applies GetFlip.
                    var dis = Vector2.Distance(d_p.pos, node.pos);
                    if (dis < max_range)
                    {
                        return d_p;
                    }
                }
            }
        }
        return null;
    }
}


/// <summary>
/// 冷凝机器激活信标
/// </summary>
public class BB_CoolerMachine : LevelBehaviour
{
    /// <summary>
    /// The cooler-machine level data; its sp_ui supplies the charge bar.
    /// </summary>
    LevelData_LAVA_Cooler_Machine ld_cooler;
    string speed_up_unit;
    float up_value;
    UI_LEVEL_SP_2_4 bar_cooler;
    /// <summary>
    /// Seconds gathered toward the next once-per-second count of speed-up units.
    /// </summary>
    float tick;
    public override void Prepare()
    {
        base.Prepare();
        if(!(host.level is LevelData_LAVA_Cooler_Machine))
        {
            Debug.LogError("该关卡不是冷凝机器关，LevelBehaviour不适配。");
        }

        ld_cooler = host.level as LevelData_LAVA_Cooler_Machine;

        speed_up_unit = po.GetAsString("speed_up_unit");
        up_value = po.GetAsFloat("up_value");

        bar_cooler = ld_cooler.sp_ui as UI_LEVEL_SP_2_4;
    }

    public override void Update()
    {
        base.Update();
        tick += STG.game_delta_time;

        if(timer > 0)
        {
            // Charge is the elapsed share of the countdown. Example: time_prepare 100 with timer
            // 25 gives 0.75, shown as a percentage.
            var p = 1f - timer / time_prepare;
            host.level.main_mission_progress = p;
            var p_text = ConstData.ToPercentageString(p);
            STG.self.ui.boss_text.SetWarningText(this, string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_COOLER", "hint_cooler_charge"), p_text));

            bar_cooler.SetProgress(p);
            bar_cooler.SetDes(p_text);
        }
        else
        {
            bar_cooler.SetProgress(1f);
            bar_cooler.SetDes("100%");
        }

        if (tick > 1f)
        {
            // Subtracting 1 keeps any overshoot, so the count stays on a one-second rhythm.
            tick--;
            if (!string.IsNullOrEmpty(speed_up_unit))
            {
                //倒计时请求
                timer_mul = 1f;
                foreach (var u in STG.self.unit_manager.all.Keys)
                {
                    if (u.sd.name == speed_up_unit)
                    {
                        timer_mul += up_value;
                    }
                }
            }
        }
    }

    public override void Do()
    {
        base.Do();
        STG.self.ui.boss_text.RemoveWarningText(this);
        // Do reports completion to the level data and ends at once.
        ld_cooler.OnCoolerMachineDone();
        End();
    }

}

/// <summary>
/// 清除墙壁，激活太阳能阵列信标
/// </summary>
public class BB_SolarFarm : LevelBehaviour
{
    /// <summary>
    /// Seconds added to the countdown for each destroyed target; the countdown is capped at
    /// time_prepare.
    /// </summary>
    float kill_add;
    UI_LEVEL_SP_3_1 bar_laser;
    public override void Prepare()
    {
        base.Prepare();
        kill_add = po.GetAsFloat("kill_add", 0);

        // Each target node that has a core unit reports its death to OnBossDie. End detaches these
        // handlers again.
        foreach (var t in host.level.target_nodes)
        {
            if (t.core_unit)
            {
                t.core_unit.EVENT_Die += OnBossDie;
            }
        }

        bar_laser = host.level.sp_ui as UI_LEVEL_SP_3_1;
    }

    public override void Update()
    {
        base.Update();

        if (timer > 0)
        {
            STG.self.ui.boss_text.SetWarningText(this, SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_SOLAR", "hint_laser"), timer, time_prepare, attack_source_node);

            // The laser bar fills as the countdown runs down, and the text adds the number of
            // target nodes still in the level list.
            var p = 1f - (timer / time_prepare);
            bar_laser.SetProgress(p);
            bar_laser.SetDesText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_SOLAR", "hint_laser_left") + host.level.target_nodes.Count.ToString());
        }
        else
        {
            STG.self.ui.boss_text.RemoveWarningText(this);
            bar_laser.SetProgress(1f);
        }

    }

    public override void Warn()
    {
        base.Warn();
        STG.self.ui.imp_note.Show("", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_SOLAR", "text_warn_laser"));
    }

    public override void Do()
    {
        base.Do();

        var laser_unit = (host.level as LevelData_MACHINE_Solar_Farm).node_mac_laser.core_unit;
        STG.self.ui.imp_note.Show("", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_SOLAR", "text_do_laser"));
        
        STG.self.event_cam.Show(laser_unit.GetBodyCenter());
        // Do fires the laser unit's special attack at the player base; it does not call End.
        laser_unit.unit_ai.SpeicalAttack(STG.self.player_base_pos);
    }

    public void OnBossDie(STG_Unit boss)
    {
        // Each handler detaches itself so a unit is counted once.
        boss.EVENT_Die -= OnBossDie;
        if (host.level.target_nodes.Count > 0)
        {
            STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_SOLAR", "text_destroy_target"));
        }

        // Raising timer lowers the bar, because progress is 1 - timer / time_prepare. Example:
        // time_prepare 60, timer 20 gives 0.67; kill_add 10 makes it 30, or 0.5.
        timer += kill_add;
        if(timer > time_prepare)
        {
            timer = time_prepare;
        }
    }

    public override void End(bool start_next = true)
    {
        foreach (var t in host.level.target_nodes)
        {
            if (t.core_unit)
            {
                t.core_unit.EVENT_Die -= OnBossDie;
            }
        }
        base.End(start_next);
    }
}


/// <summary>
/// 兴趣点波次重载，支持额外生成一个指定单位
/// </summary>
public class BB_AttackWave_Unit : BB_AttackWave
{
    /// <summary>
    /// SD name of the extra unit spawned in Do; Prepare logs an error when it is empty.
    /// </summary>
    string sp_unit;
    /// <summary>
    /// Optional localization key of a red text mark shown on the extra unit.
    /// </summary>
    string str_mark;
    public override void Prepare()
    {
        base.Prepare();
        sp_unit = po.GetAsString("unit", "");
        if (string.IsNullOrEmpty(sp_unit))
        {
            Debug.LogError("unit require!");
        }
        str_mark = po.GetAsString("str_mark", "");

        SDBase<SD_UNIT>.Has(sp_unit);
    }

    public override void Do()
    {
        // The extra monster spawns within 1 unit of the source node's world position and joins
        // attack_group before base.Do runs, so it is already in the group when the base wave logic
        // uses it.
        var u = STG.self.CreateUnitFromSD(sp_unit, STG.toWP(attack_source_node.pos) + UnityEngine.Random.insideUnitCircle, Fraction.MONSTER);
        attack_group.AddUnit(u);

        if (!string.IsNullOrEmpty(str_mark))
        {
            FUI_TEXT_HINT.Create(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG", str_mark),FUI_TEXT_HINT.FUI_TEXT_HINT_COLOR.RED, u, u.GetLocalBodyHead());
        }
        base.Do();
    }

}


/// <summary>
/// 兴趣点波次重载
/// </summary>
public class BB_AttackWave_Nuke : BB_AttackWave_Unit
{
    UI_LEVEL_SP_3_2 bar_nuke;
    public override void Prepare()
    {
        base.Prepare();
        bar_nuke = host.level.sp_ui as UI_LEVEL_SP_3_2;
    }

    public override void Update()
    {
        base.Update();
        if (!started && !instant_next)
        {
            // The nuke bar shows elapsed countdown only before the wave starts, and not in
            // instant_next mode.
            bar_nuke.SetProgress(1 - timer / time_prepare);
        }
    }
}


/// <summary>
/// 防守点激活信标
/// </summary>
public class BB_ControlPoint : LevelBehaviour
{
    LevelData_MACHINE_Control_Point ld_control;
    /// <summary>
    /// Progress change per second for each node of net control; the configured value is a
    /// percentage, hence the division by 100.
    /// </summary>
    public float add_speed;

    //战局进度数值
    public float player_progress;

    public float damage;
    public float HURT_TICK = 1f;
    bool is_enemy_control;
    /// <summary>
    /// Seconds gathered toward the next base hit; it starts at HURT_TICK, so the first frame at
    /// zero deals damage at once.
    /// </summary>
    float tick;

    public override void Prepare()
    {
        base.Prepare();

        if(!(host.level is LevelData_MACHINE_Control_Point))
        {
            Debug.LogError($"{host.level}类型不匹配, 需要类型为ControlPoint");
        }

        ld_control = (LevelData_MACHINE_Control_Point)host.level;
        player_progress = 0.99f;
        add_speed = po.GetAsFloat("add_speed", 0.15f)/100f;
        damage = po.GetAsFloat("damage", 10);
        tick = HURT_TICK;
    }

    //战局进度达到1时据点任务完成；进度降为0时持续伤害首都
    public override void Update()
    {
        base.Update();
        int p_node_num = 0;
        int e_node_num = 0;

        foreach (var nd in ld_control.def_nodes)
        {
            if (nd.completed)
            {
                p_node_num++;
            }
            else
            {
                e_node_num++;
            }
        }

        // Completed nodes push progress up and the rest push it down. Example: default add_speed
        // 0.0015 with 3 completed and 1 not gives +0.003 per second.
        player_progress += (p_node_num - e_node_num) * add_speed * STG.game_delta_time;
        player_progress = Mathf.Clamp01(player_progress);

        ld_control.bar_control.SetProgress(player_progress);
        host.level.main_mission_progress = player_progress;

        // The bar state gets the enemy node surplus, which is negative while the player leads.
        ld_control.bar_control.SetBarState(e_node_num - p_node_num);


        // Clamp01 returns the bound itself, so these exact comparisons catch both ends.
        if (player_progress == 1f)
        {
            ld_control.OnControlDone(this);
            End();
        }

        if (player_progress == 0)
        {
            tick += STG.game_delta_time;
            if(tick > HURT_TICK)
            {
                // At zero progress the player base takes damage each HURT_TICK seconds. tick is
                // not reset when progress leaves zero, so it keeps its remainder.
                STG.self.Damage(null, ld_control.player_base, damage,false);
                tick -= HURT_TICK;
                //第一次攻击会显示定制对话
                if (!is_enemy_control)
                {
                    STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_CONTROL","dialogue_control_start"));
                    is_enemy_control = true;
                }
            }
        }
        else
        {
            // Leaving zero re-arms the takeover dialogue for the next time progress falls to zero.
            is_enemy_control = false;
        }

        STG.self.ui.boss_text.SetWarningText(this, SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MACHINE_CONTROL", "text_control_value") + string.Format("{0:p0}", player_progress));
    }

    public override void End(bool start_next = true)
    {
        base.End(start_next);
        // Warnings keyed by both the level data and this behaviour are cleared.
        STG.self.ui.boss_text.RemoveWarningText(ld_control);
        STG.self.ui.boss_text.RemoveWarningText(this);
    }
}
