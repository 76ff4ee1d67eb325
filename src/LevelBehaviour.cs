/*
 * Runs one timed step of a level script for a LevelLogic host. Prepare reads the countdown from
 * the step's config and shortens it by difficulty. Each Update counts it down and fires Warn,
 * PreDo and Do once each as it passes 15 s, 1 s and 0. End marks the step for removal, asks the
 * host to start the following step unless that already happened in Prepare through instant_next,
 * and clears this step's path marker, target marker and warning text. The subclasses below
 * override these hooks for attack waves, fixed waves, core attacks, boss activation, the death
 * ring, waits and jumps back in the action list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class LevelBehaviour
{
    public LevelLogic host;
    public ParsableObject po;

    /// <summary>
    /// Full countdown after difficulty scaling. Subclasses also use it as the denominator of their
    /// progress bars and countdown displays.
    /// </summary>
    public float time_prepare;
    /// <summary>
    /// Seconds left until Do. It keeps falling below zero after Do, and the subclasses' post-Do
    /// delays run on their own counters.
    /// </summary>
    public float timer;
    public float timer_mul = 1f;
    /// <summary>
    /// If time_prepare is already below this, Warn fires on the very first Update.
    /// </summary>
    protected float time_warn = 15f;
    protected float time_predo = 1f;

    protected bool warned = false;
    protected bool predoed = false;
    /// <summary>
    /// Set by End. The host skips Update for a step marked this way and removes it from its list on
    /// the same pass.
    /// </summary>
    public bool tobedel = false;
    protected bool started = false;

    /// <summary>
    /// When set, the following step is started from Prepare, so both run side by side and End does
    /// not start another one.
    /// </summary>
    public bool instant_next = false;

    public STG_Unit attack_target;
    public MapNode attack_source_node;
    protected bool show_attackTargetDirect = false;
    protected bool show_attackPath = false;
    /// <summary>
    /// Each difficulty step removes 10% of the prepare time.
    /// </summary>
    const float DIFF_MUL = 0.1f;

    /// <summary>
    /// Chooses which path-marker prefab CheckAttackPath loads.
    /// </summary>
    public bool is_path_prepare_mode = false;

    public virtual void Prepare()
    {
        // The first value of the config object is the countdown in seconds.
        this.time_prepare = this.po.ObjValueAsFloat(0);
        if (this.host.level.cpscript != null) //d-script config
        {
            // With 60 s and diff_ind 2 this gives 60 - 60*2*0.1 = 48 s. At diff_ind 10 it reaches
            // 0, so Do fires on the first Update.
            this.time_prepare -= this.time_prepare * this.host.level.cpscript.diff_ind * DIFF_MUL;
        }
        this.timer = this.time_prepare;
        this.warned = false;
        this.predoed = false;

        this.instant_next = this.po.GetAsBool("instant_next", false);
        if (this.instant_next)
        {
            // Start of the following step happens before this step is added to the host's list,
            // because StartBehaviour calls Prepare first.
            this.host.StartNextBB();
        }
    }
    public virtual void Update()
    {
        // Game time scaled by timer_mul. With debug enabled, the pause-logic switch multiplies it
        // by zero and freezes the countdown.
        float delta_time = STG.game_delta_time * this.timer_mul;
        if (SingletonCMN<GlobalObject>.self.allow_debug)
        {
            delta_time *= STG.self.debug.pause_logic_time ? 0 : 1;
        }

        this.timer -= delta_time;

        // The three checks run in this order in the same frame. A short countdown or a large delta
        // can therefore fire Warn, PreDo and Do together, always in that order.
        if (this.timer < this.time_warn && !this.warned)
        {
            this.Warn();
            this.warned = true;
        }

        if (this.timer < this.time_predo && !this.predoed)
        {
            this.PreDo();
            this.predoed = true;
        }

        if (this.timer < 0 && !this.started)
        {
            // Do may call End. The marker handling below still runs, but CleanUp has already
            // cleared the show flags and references.
            this.Do();
            this.started = true;
        }


        //その他
        if (this.show_attackPath)
        {
            this.CheckAttackPath();
        }
        else if(this.attackMarket_path != null)
        {
            // The path marker is held as its LineRenderer, so its owning GameObject is destroyed.
            GameObject.Destroy(this.attackMarket_path.gameObject);
            this.attackMarket_path = null;
        }

        if(this.show_attackTargetDirect)
        {
            this.CheckAttackTargetDirect();
        }
        else if(this.attackMarker_direct != null)
        {
            GameObject.Destroy(this.attackMarker_direct);
            this.attackMarker_direct = null;
        }
    }
    public virtual void Warn()
    {

    }
    /// <summary>
    /// Points the event camera at the bound unit's body about one second before Do. Steps without a
    /// host unit skip this.
    /// </summary>
    public virtual void PreDo()
    {
        //event_cam
        if(this.host.unit != null)
        {
            STG.self.event_cam.Show(this.host.unit.GetBodyCenter());
        }
    }
    public virtual void Do()
    {

    }
    /// <summary>
    /// Passing start_next false lets the host tear down running steps at level end without chaining
    /// into further actions.
    /// </summary>
    public virtual void End(bool start_next=true)
    {
        this.tobedel = true;
        if (!this.instant_next)
        {
            if (start_next)
            {
                this.host.StartNextBB();
            }
        }

        // CleanUp runs on every End, including repeated calls.
        this.CleanUp();
    }

    public virtual void CleanUp()
    {
        this.show_attackPath = false;
        if(this.attackMarket_path != null)
        {
            GameObject.Destroy(this.attackMarket_path.gameObject);
            this.attackMarket_path = null;
        }

        this.show_attackTargetDirect = false;
        if(this.attackMarker_direct != null)
        {
            GameObject.Destroy(this.attackMarker_direct.gameObject);
            this.attackMarker_direct = null;
        }
        
        //*UI clean
        STG.self.ui.boss_text.RemoveWarningText(this.host);
        STG.self.ui.boss_text.RemoveWarningText(this);
    }

    /// <summary>
    /// Picks an attack target among the player's targetable targets, each with weight 1. A path is
    /// computed only when a target came back and a source node was given.
    /// </summary>
    public void SelectTarget(MapNode source_node)
    {
        WeightedList<STG_Unit> wl = new WeightedList<STG_Unit>();

        foreach (var item in STG.self.unit_manager.player_bd_targets)
        {
            if(item.targetable)
            {
                wl.Add(item, 1f);
            }
        }

        this.attack_target = wl.Get();
        if (this.attack_target != null &&  source_node != null) //select target here...
        {
            // The node position is converted with toWP, while the target is already a transform
            // position. Both ends are snapped to their nearest node ids before the path is
            // computed.
            string node_start = STG.level_data.GetNearestNodeId(STG.toWP(source_node.pos));
            string node_end = STG.level_data.GetNearestNodeId(this.attack_target.transform.position);
            this.attack_path = STG.level_data.CalPath(node_start, node_end, true);
        }
    }

    /// <summary>
    /// Node ids returned by CalPath for the chosen source and target.
    /// </summary>
    protected List<string> attack_path;
    protected LineRenderer attackMarket_path = null;
    protected GameObject attackMarker_direct = null;

    /// <summary>
    /// Builds the path line once. It returns early while a line exists, before a target is chosen,
    /// or when the path is empty, so a later change to attack_path is not redrawn until the marker
    /// is destroyed.
    /// </summary>
    private void CheckAttackPath()
    {
        if (this.attackMarket_path != null)//already ok
        {
            return;
        }

        if(this.attack_target == null)//not select target yet
        {
            return;
        }

        if(this.attack_path == null || this.attack_path.Count == 0)
        {
            return;
        }

        //generate line renderer here
        List<Vector3> list_p = new List<Vector3>();
        for (int i = 0; i < this.attack_path.Count; i++)
        {
            list_p.Add(STG.level_data.GetNodePosById(this.attack_path[i]));
        }

        string res_name = "ATTACK_PATH";
        if (this.is_path_prepare_mode)
        {
            res_name = "ATTACK_PATH_PREPARE";
        }

        if (this.attackMarket_path == null)
        {
            GameObject go_link = GameObject.Instantiate(Resources.Load<GameObject>(res_name));
            this.attackMarket_path = go_link.GetComponent<LineRenderer>();
        }

        // The id list is reversed before being handed to the LineRenderer, so the line's points
        // run from the last path id to the first.
        list_p.Reverse();
        this.attackMarket_path.gameObject.SetActive(true);
        this.attackMarket_path.positionCount = list_p.Count;
        this.attackMarket_path.SetPositions(list_p.ToArray());
    }

    /// <summary>
    /// Places one marker at the target's position at creation time. The marker is not moved
    /// afterwards, and the Vector2 assignment drops z.
    /// </summary>
    private void CheckAttackTargetDirect()
    {
        if(this.attackMarker_direct!= null)
        {
            return;
        }

        if (this.attack_target == null)//not select target yet
        {
            return;
        }

        Vector2 target_pos = this.attack_target.transform.position;

        if (this.attackMarker_direct == null)
        {
            GameObject go = Resources.Load<GameObject>("CORE_ATTACK_MARK");
            this.attackMarker_direct = GameObject.Instantiate(go);
            this.attackMarker_direct.transform.position = target_pos;
        }
    }
}

//*************
//* LOGIC ACTIONS
//************

public class BB_None : LevelBehaviour
{
    /// <summary>
    /// Does nothing but end when the countdown runs out, so it acts as a pure delay before the
    /// following step.
    /// </summary>
    public override void Do()
    {
        base.Do();
        this.End();
    }
}

public class BB_Repeat : LevelBehaviour
{
    /// <summary>
    /// Jumps back in the action list. With req_wave set and no wave nodes left, it instead ends and
    /// lets the list continue forward.
    /// </summary>
    public override void Do()
    {
        base.Do();

        //check waves left
        if (this.po.GetAsBool("req_wave", false) && this.host.level.wave_nodes.Count == 0)
        {
            this.End();
            return;
        }

        int rep_count = this.po.ObjValueAsInt(); //value: back to which action, 0 -> back to begin

        // The jump is counted from the host's current bb_ind, and End then adds one back. From
        // bb_ind 5 with value 2: 5 - 3 = 2, and StartNextBB starts action 3.
        this.host.bb_ind -= rep_count + 1;
        this.End();//start next logic!
    }
}

public class BB_Wait : LevelBehaviour
{
    string hint;
    /// <summary>
    /// The hint key is read once here and only shown when Do fires.
    /// </summary>
    public override void Prepare()
    {
        base.Prepare();
        this.hint = this.po.GetAsString("hint", "");
    }
    public override void Update()
    {
        base.Update();
    }
    public override void Do()
    {
        base.Do();


        if (!string.IsNullOrEmpty(this.hint))
        {
            // The hint is a key into the "STG" localization table.
            STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG", this.hint), -1);
        }
        this.End();
    }
}

public class BB_AttackWave : LevelBehaviour
{
    /// <summary>
    /// Units to spawn, filled by PrepareUnits either during the countdown or in Do.
    /// </summary>
    protected MonsterGenResult gen_res;
    /// <summary>
    /// Collects every spawned unit and is handed to the AttackWave in Do.
    /// </summary>
    protected UnitGroup attack_group = new UnitGroup_SpeedControl();
    protected AttackWave wave;

    /// <summary>
    /// Extra per-frame callbacks invoked at the end of Update. One-by-one spawning registers here.
    /// </summary>
    private System.Action EVENT_UPDATE;
    /// <summary>
    /// Becomes true once PrepareUnits has run from Update. Do uses it to decide whether to generate
    /// units itself.
    /// </summary>
    private bool prepare_unit;

    private float prepare_time = 20;
    public override void Prepare()
    {
        base.Prepare();

        // The target is cleared so that Update picks one during this step's countdown.
        attack_target = null;
        if (this.host.level.wave_nodes.Count == 0)
        {
            // Without wave nodes the step ends right away and no source node is chosen.
            End();
            return;
        }

        int ind = this.po.GetAsInt("ind", -1);
        // Source node from the config index. -1 or an index past the end is ignored here.
        if(ind != -1 && ind < this.host.level.wave_nodes.Count)
        {
            attack_source_node = this.host.level.wave_nodes[ind]; //direct select start node
        }

        //if host unit exists, use the start node match with unit
        if (this.host.unit != null)
        {
            // The loop has no break, so the last node whose core unit is the host unit wins and
            // overrides the index choice.
            foreach (var item in this.host.level.nodes)
            {
                if (item.core_unit == this.host.unit)
                {
                    this.attack_source_node = item;
                }
            }
        }
        else if (this.po.GetAsBool("req_host_unit", false))
        {
            this.End();//if host unit not found, end.
            return;
        }

        //otherwise random select
        if(this.attack_source_node == null)
        {
            // Random fallback among wave nodes when neither the index nor the host unit gave a
            // node.
            attack_source_node = this.host.level.wave_nodes[UnityEngine.Random.Range(0, this.host.level.wave_nodes.Count)];
        }

        this.prepare_time = this.po.GetAsFloat("prepare_time", 20f);
    }

    public override void Update()
    {
        base.Update();

        //bars
        if (!this.started)
        {
            // The warning bar is keyed by this step and stays until Do, after which CleanUp
            // removes it.
            STG.self.ui.boss_text.SetWarningText(this, SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LEVEL_ACTION", "text_attackwave"), this.timer, this.time_prepare, this.attack_source_node);
        }

        // From 20 s left, a target is sought each frame until one is found. With a shorter
        // countdown, Warn sets show_attackPath first in the same Update, and the line is drawn the
        // next frame with the prepare-mode prefab.
        if(this.timer <= 20 && this.attack_target == null)
        {
            this.SelectTarget(this.attack_source_node);
            this.is_path_prepare_mode = true;
        }


        // Units are generated once, when the countdown passes prepare_time. With one_by_one, the
        // default, they are then spawned gradually over the time left.
        if(!this.prepare_unit && this.timer <= this.prepare_time)
        {
            this.prepare_unit = true;
            this.PrepareUnits();

            //one by one gen
            if(this.po.GetAsBool("one_by_one", true))
            {
                this.DoOneByOneGen();
            }
        }
        this.EVENT_UPDATE?.Invoke();
    }

    public virtual void PrepareUnits()
    {

        // "num" is passed as a multiplier to the group generator. 0 is used when it is absent.
        float mul = this.po.GetAsFloat("num", 0f);
        this.gen_res = MonsterGenAdvanced.GenMonsterGroupComplex(STG.level_data, mul, GROUP_TYPE.ATK);
    }

    public override void Warn()
    {
        base.Warn();
        // Turns on the path line. It can only appear once SelectTarget has produced a path.
        this.show_attackPath = true;
        STG.self.ui.imp_note.Show("", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LEVEL_ACTION", "text_warn_attackwave"));
    }

    /// <summary>
    /// Spreads spawns over the remaining countdown. With 20 s left and 10 units, gen_tick is 2:
    /// unit 0 spawns on the first frame, unit k once 2k s have passed, and at most one unit spawns
    /// per frame. Spawns land within 5 units of the source node's world position.
    /// </summary>
    public void DoOneByOneGen()
    {
        int gen_counter = 0;
        float gen_timer = 0f;
        float gen_tick = this.timer / this.gen_res.units.Count;
        System.Action generate_update = null;

        generate_update = delegate ()
        {
            // Advances with raw game time, so timer_mul and the debug pause do not slow spawning.
            // The callback only runs while Update is called, so units not yet spawned when the
            // step ends are never created.
            gen_timer += STG.game_delta_time;
            if (gen_timer / gen_tick > gen_counter)
            {
                STG_Unit item = MonsterGenAdvanced.CreateUnit(STG.toWP(this.attack_source_node.pos) + UnityEngine.Random.insideUnitCircle * 5, this.gen_res.units[gen_counter]);                
                this.attack_group.AddUnit(item);

                gen_counter++;
                if (gen_counter >= this.gen_res.units.Count)
                {
                    // The callback removes itself after the last unit so that it stops running.
                    this.EVENT_UPDATE -= generate_update;//unregist update func
                }
            }
        };

        this.EVENT_UPDATE += generate_update;
    }

    public override void Do()
    {
        base.Do();

        // End is called first. It marks the step for removal, starts the following step and clears
        // markers and warning text, while the rest of Do still runs.
        this.End();

        this.wave = new AttackWave();//group is not used, but bounds later..
        this.wave.CreateWithGroup(this.attack_group);

        // When units were not generated during the countdown, or one_by_one is off, all units are
        // generated now and created at once around the source node.
        if (!this.prepare_unit || !this.po.GetAsBool("one_by_one", true))
        {
            this.PrepareUnits();//if one by one, do not generate all units
            var core_units = MonsterGenAdvanced.CreateGuradUnits(this.gen_res, STG.toWP(this.attack_source_node.pos), 3);
            foreach (var item in core_units)
            {
                this.attack_group.AddUnit(item);
            }
        }

        //***gen failed
        if(this.attack_group.units.Count==0)
        {
            STG.self.ui.imp_note.Show("", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LEVEL_ACTION", "text_destroy_attackwave"));
            this.wave.OnEnd();

            Pickable.GenPickable(STG.toWP(this.attack_source_node.pos));
            return;
        }

        //***gen success
        STG.self.ui.imp_note.Show("", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LEVEL_ACTION", "text_do_attackwave") );
        STG.self.bosses.AddWave(this.wave, true);
        this.wave.target = this.attack_target;
        this.wave.node_path = this.attack_path;
        // The target chosen during the countdown is kept only if it is still alive. Otherwise the
        // wave picks a new one.
        if (this.attack_target != null && !this.attack_target.dead)
        {
            this.wave.SetAttackTarget(this.attack_target);
        }
        else
        {
            this.wave.ReselectTarget();//reselect target
        }

        if(this.attackMarket_path != null)
        {
            this.attackMarket_path.gameObject.SetActive(false);
        }
    }
}

//force use given unit
public class BB_FixedWave : BB_AttackWave
{
    /// <summary>
    /// Replaces random generation with a fixed list from the SD_Common entry named by "cmn". Each
    /// item gives a unit name and a count.
    /// </summary>
    public override void PrepareUnits()
    {
        this.gen_res = new MonsterGenResult();

        string cmn_res = this.po.GetAsString("cmn", "");

        foreach (var item in SDBase<SD_Common>.dic[cmn_res].list_items)
        {
            // The count is truncated toward zero, so a value_float of 3.7 adds 3 copies.
            this.AddUnit(item.value_unit, (int)item.value_float);
        }
    }

    private void AddUnit(string sd_unit_name, int num = 1)
    {
        for (int i = 0; i < num; i++)
        {
            this.gen_res.units.Add(new MonsterGenUnit() { sd_unit = SDBase<SD_UNIT>.dic[sd_unit_name] });
        }
    }
}

public class BB_AttackWP_CORE_NUKE : LevelBehaviour
{
    VEffect source_vfx;

    public override void Prepare()
    {
        base.Prepare();
        // Returning without End leaves attack_source_node null, and the first Update then ends the
        // step.
        if (this.host.level.target_nodes.Count == 0)
        {
            return;
        }

        //select start
        if (this.po.Has("source_ind"))
        {
            //determine source ind here
            this.attack_source_node = this.host.level.target_nodes[this.po.GetAsInt("source_ind", -1)];
        }
        else if(this.po.Has("boss_ind"))
        {
            int tmp_ind = this.po.GetAsInt("boss_ind", 0);
            foreach (var item in this.host.level.nodes)
            {
                if(item.boss_ind == tmp_ind)
                {
                    this.attack_source_node = item;
                    break;
                }
            }
        }
        else
        {
            List<MapNode> tmp_node = new List<MapNode>();
            foreach (var item in this.host.level.target_nodes)
            {
                if (item.core_unit != null && !item.core_unit.dead && item.core_unit.wp_data != null)
                {
                    tmp_node.Add(item);
                }
            }

            if (tmp_node.Count > 0)
            {
                this.attack_source_node = tmp_node[Random.Range(0, tmp_node.Count)];
            }
        }

        // The step ends if no source was found or its core unit is missing or dead.
        if(this.attack_source_node == null || this.attack_source_node.core_unit == null || this.attack_source_node.core_unit.dead)
        {
            this.End();
        }
    }

    public override void Warn()
    {
        base.Warn();
    }

    float timer_delay = 0;
    public override void Update()
    {
        base.Update();

        if(this.attack_source_node == null)
        {
            this.End();
            return;
        }

        //倒計時
        if (!this.started)
        {
            if (this.attack_source_node.core_unit != null)
            {
                // The core unit's sp bar is reused as the countdown. With time_prepare 60 and
                // timer 45, it shows 15 of 60.
                this.attack_source_node.core_unit.sp_value_max = this.time_prepare;
                this.attack_source_node.core_unit.sp_value = this.time_prepare - this.timer;
            }
        }

        if (this.started)
        {
            // After Do, the step waits 7 s of game time before ending, while the core unit's
            // special attack plays out.
            this.timer_delay += STG.game_delta_time;
            if (this.timer_delay > 7f)
            {
                this.End();
            }
        }

        // Runs while no target has been chosen once 30 s or less remain. It marks the source,
        // plays a hint sound, picks a target and shows the marker on the target itself rather than
        // a path.
        if (this.timer <= 30 && this.attack_target == null)
        {
            this.source_vfx = VEffect.CreateAtPos("MARK_ALLY_SMALL", STG.toWP(this.attack_source_node.pos));
            SingletonCMN<SFX>.self.Play(SFX.lib.ui_map_hint, SoundChannel.UI, true);
            this.SelectTarget(this.attack_source_node);
            this.show_attackPath = false;
            this.show_attackTargetDirect = true;
        }
    }

    public override void Do()
    {
        base.Do();
        //*logic
        STG.self.ui.imp_note.Show("", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LEVEL_ACTION", "text_core_attack_1_3"));
        // The special attack is aimed at the target picked during the countdown.
        this.attack_source_node.core_unit.unit_ai.SpeicalAttack(this.attack_target);
    }

    /// <summary>
    /// The source mark is ended only after base End, so it also goes away when the host tears the
    /// step down.
    /// </summary>
    public override void End(bool start_next = true)
    {
        base.End(start_next);
        this.source_vfx?.End();
    }
}

public class BB_ActiveBoss : LevelBehaviour
{
    int boss_ind;
    string original_module;
    FUI_TEXT_HINT text_hint;
    string sleep_module;
    public override void Prepare()
    {
        base.Prepare();

        boss_ind = this.po.GetAsInt("boss_ind", 0);
        // The node is looked up by boss index, and PreGenerateUnit is called before its core unit
        // is checked.
        attack_source_node = this.host.level.GetNodeByBossInd(boss_ind);

        attack_source_node.PreGenerateUnit();

        if (attack_source_node.core_unit == null || attack_source_node.core_unit.dead)
        {
            this.End();
            return;
        }

        attack_source_node.vfx_mark = VEffect.CreateAtPos("MARK_ENE_SMALL", STG.toWP(attack_source_node.pos));
        // The death handler ends whichever mark the node holds at that time, small or big.
        attack_source_node.core_unit.EVENT_Die += this.OnCoreUnitDie;
        // The floating hint is placed 2.2 units above the core unit and recoloured in Warn and Do.
        text_hint = FUI_TEXT_HINT.Create(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LEVEL_ACTION", "text_target_sleep"), FUI_TEXT_HINT.FUI_TEXT_HINT_COLOR.GREY, attack_source_node.core_unit, Vector3.up * 2.2f);
        if (attack_source_node.core_unit.cur_model_sd == null)
        {
            // Without a model entry the method returns early, so original_module and sleep_module
            // stay unset and no sleep animation is applied.
            Debug.LogError("attack_source_node.core_unit.cur_model_sd" + attack_source_node.core_unit.sd.model);
            return;
        }
        original_module = attack_source_node.core_unit.cur_model_sd.name;
        sleep_module = this.po.GetAsString("sleep_module", "");
        // Only whether sleep_module is non-empty matters. Its value is not used as an animation
        // name.
        if (!string.IsNullOrEmpty(this.sleep_module))
        {
            attack_source_node.core_unit.SetAnimation("BOSS_BUG_EGG", 1f);
        }
    }

    public override void Update()
    {
        base.Update();
        if(!this.tobedel)
        {
            // The warning bar is keyed by the host and refreshed until End marks the step.
            STG.self.ui.boss_text.SetWarningText(this.host, SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LEVEL_ACTION", "text_active_next"), this.timer, this.time_prepare, this.attack_source_node);
        }
        
    }

    public override void Warn()
    {
        base.Warn();
        STG.self.ui.imp_note.Show("", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LEVEL_ACTION", "text_warn_active"));
        text_hint.SetText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LEVEL_ACTION", "hint_active"), FUI_TEXT_HINT.FUI_TEXT_HINT_COLOR.RED);
    }

    public override void Do()
    {
        base.Do();
        STG.self.ui.imp_note.Show("", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LEVEL_ACTION", "text_active_complete"));

        if (!string.IsNullOrEmpty(this.sleep_module))
        {
            // The stored model name is restored as the animation, undoing the sleep animation.
            attack_source_node.core_unit.SetAnimation(this.original_module);
        }
        // The small mark is replaced by the big one once the boss is active.
        attack_source_node.vfx_mark.End();
        text_hint.SetText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LEVEL_ACTION", "hint_active_done"), FUI_TEXT_HINT.FUI_TEXT_HINT_COLOR.RED);
        attack_source_node.vfx_mark = VEffect.CreateAtPos("MARK_ENE_BIG", STG.toWP(attack_source_node.pos));
        SingletonCMN<SFX>.self.Play(SFX.lib.ui_map_hint, SoundChannel.UI, true);

        //logic
        string logic = this.po.GetAsString("logic", "");

        // A non-empty "logic" key starts a separate LevelLogic bound to the boss unit. The level's
        // logics list holds it, and it runs on its own action list.
        if (!string.IsNullOrEmpty(logic))
        {
            LevelLogic tmp_logic = new LevelLogic();
            tmp_logic.level = this.host.level;
            tmp_logic.unit = attack_source_node.core_unit;
            tmp_logic.Init(SDBase<SD_Level_Action>.dic[logic]);
            this.host.level.logics.Add(tmp_logic);
        }

        this.End();
    }

    private void OnCoreUnitDie(STG_Unit core_unit)
    {
        // Unsubscribes first so that the handler runs only once per unit.
        core_unit.EVENT_Die -= this.OnCoreUnitDie;
        this.attack_source_node.vfx_mark.End();
    }
}

public class BB_AttackWP_RING : LevelBehaviour
{
    UI_LEVEL_SP_2_5 bar_ring;
    public override void Prepare()
    {
        base.Prepare();
        if (this.host.level.target_nodes.Count > 0)
        {
            // A random target node is used. Without any, End runs, but the UI lookup below still
            // happens.
            this.attack_source_node = this.host.level.target_nodes[UnityEngine.Random.Range(0, this.host.level.target_nodes.Count)]; //random select node here...
        }
        else
        {
            this.End();
        }

        // The cast yields null when the level's special UI is another type, and every use below
        // checks for that.
        bar_ring = (this.host.level.sp_ui as UI_LEVEL_SP_2_5);
    }

    public override void Warn()
    {
        base.Warn();
        STG.self.ui.imp_note.Show("", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_DEATH", "text_warn_death"));
    }

    float timer_delay = 0;
    public override void Update()
    {
        base.Update();

        if(!this.started)
        {
            STG.self.ui.boss_text.SetWarningText(this.host, SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_DEATH", "name_death_ring"), this.timer, this.time_prepare, this.attack_source_node);
            if (bar_ring != null)
            {
                // The ring fills as the countdown runs: with time_prepare 40 and timer 10,
                // progress is 0.75.
                bar_ring.SetProgress(1-(this.timer / this.time_prepare));
            }
        }

        if (this.started)
        {
            if (bar_ring != null)
            {
                bar_ring.SetProgress(1);
            }

            // After Do, the bar is held full for 0.5 s of game time, then the step ends.
            this.timer_delay += STG.game_delta_time;
            if (this.timer_delay > 0.5f)
            {
                this.End();
            }
        } 
    }

    public override void Do()
    {
        STG.self.ui.imp_note.Show("", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_DEATH", "text_do_death"));
        STG.self.event_cam.Show(attack_source_node.core_unit.GetBodyCenter());
        // The special attack is aimed at the player's base rather than a picked target.
        attack_source_node.core_unit.unit_ai.SpeicalAttack(STG.level_data.player_base);
        bar_ring?.SetActicate(1);
    }
}
