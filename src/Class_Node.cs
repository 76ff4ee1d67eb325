/*
 * Map nodes for a stage. MapNode saves and loads its setup through DynOb, spawns guard units only
 * when a player unit comes near or an attack wave is ordered, and reports clearing once through
 * OnComplete. OnPrepare resets per-level state and builds the close-up checker; OnUpdate must then
 * run every frame to tick both the coroutine object and that checker. Node_Resource passes a core
 * building back and forth between monster and player ownership each time it dies.
 * Node_Resoruce_Instant pays a one-time resource reward. Node_Reward runs a countdown in which its
 * target unit must die before time runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 대기게임의 기본 노드
/// </summary>

public class MapNode : CoroutineObject, ISaveData
{
    public string tag;
    [MustSave]
    public SD_Node sd_node;
    [MustSave]
    public Inctor2 pos;

    [MustSave]
    public int boss_ind;

    [MustSave]
    public bool is_target_node;

    [MustSave]
    public bool is_wave_node;

    [MustSave]
    public Item reward_item;    

    public STG_Unit core_unit;

    public LevelData leveldata;

    public bool completed;

    public FUI_NodeIcon icon_mini;
    public FUI_NodeIcon icon;

    public NodeSpot node_ground;
    
    /// <summary>
    /// is_target_node is stored under "is_key_node", and LoadOb reads that same key, so the two
    /// must change together. reward_item is written only when it is non-null.
    /// </summary>
    public virtual DynOb SaveOb()
    {
        DynOb ob = new DynOb();
        ob.SetKey("sd_node", sd_node.name);
        ob.SetKey("pos", pos);
        ob.SetKey("boss_ind", boss_ind);
        ob.SetKey("is_key_node", is_target_node);
        ob.SetKey("is_wave_node", is_wave_node);
        if(reward_item != null) {
            ob.SetKey("reward_item", reward_item.SAVE());
        }
        return ob;
    }
    public virtual void LoadOb(DynOb ob)
    {
        // sd_node is restored first because LOAD picks the subclass from it and later steps read
        // its config.
        this.sd_node = SDBase<SD_Node>.dic[ob.GetKey_String("sd_node", "")];
        this.pos = ob.GetKey_Inctor("pos");
        this.boss_ind = ob.GetKey_Int("boss_ind", 0);
        this.is_target_node = ob.GetKey_Bool("is_key_node", false);
        this.is_wave_node = ob.GetKey_Bool("is_wave_node", false);
        if(ob.HasKey("reward_item")) {
            reward_item = Item.LOAD(ob.GetKey_Obj("reward_item"));
        }
    }
    /// <summary>
    /// Creates the subclass named by the saved SD_Node's type, so a saved Node_Reward returns as a
    /// Node_Reward and its LoadOb override also restores indexF1.
    /// </summary>
    public static MapNode LOAD(DynOb ob)
    {
        MapNode mn = (MapNode)ConstData.GenObjectWithType(SDBase<SD_Node>.dic[ob.GetKey_String("sd_node", "")].type);
        mn.LoadOb(ob);
        return mn;
    }


    /// <summary>
    /// Each icon field is nulled after its object is destroyed, so repeated calls do nothing.
    /// </summary>
    public void DestroyIcon()
    {
        if (icon != null)
        {
            UnityEngine.Object.Destroy(icon.gameObject);
            icon = null;
        }
        if (icon_mini != null)
        {
            UnityEngine.Object.Destroy(icon_mini.gameObject);
            icon_mini = null;
        }
    }


    //명령과 동시에 갈수있는 상황
    public virtual void OnPrepareMonsters(bool is_prepare, bool warning, Action<STG_Unit> cb_all_died)
    {
        // This radius includes a random 1.0–1.1 factor and only sizes the checker's search.
        // CreateGuradUnits computes its own radius from enemy_force_mul without that factor.
        float unit_gen_rad = ConstData.GetUnitGenRad(this.sd_node.enemy_force * UnityEngine.Random.Range(1.0f, 1.1f));
        
        // With no_bd set, guards are generated as an ATK group. Otherwise guard_type keeps its
        // previous value.
        if (this.sd_node.main.GetAsBool("no_bd", false))
        {
            this.guard_type = GROUP_TYPE.ATK;
        }

        // Replaces any earlier checker. When a player unit comes within 7 plus unit_gen_rad, it
        // spawns the guards.
        playerCloseUpChecker = new PlayerCloseUpChecker()
        {
            pos = STG.toWP(pos),
            unit_gen_radius = unit_gen_rad,
            cb_close_up = CreateGuradUnits
        };
    }
    protected int bd_gen_range = 5;

    protected PlayerCloseUpChecker playerCloseUpChecker;

    public VEffect vfx_mark;

    public float enemy_force_mul = 1;

    protected UnitGroup gurad_unit_group;
    protected int deco_bd_num;

    protected GROUP_TYPE guard_type;
    /// <summary>
    /// Spawns the guard group around the node's world position and subscribes OnGuradUnitsDie to
    /// the group's all-died event after every unit is added. Example: enemy_force 10 with
    /// enemy_force_mul 1.5 gives a force of 15, which sets both the monster mix and the spawn
    /// radius.
    /// </summary>
    public virtual void CreateGuradUnits()
    {
        float rt_enemy_force = this.sd_node.enemy_force * enemy_force_mul;
        float unit_gen_rad = ConstData.GetUnitGenRad(rt_enemy_force);

        gurad_unit_group = new UnitGroup();
        var arr = MonsterGenAdvanced.CreateGuradUnits(
            MonsterGenAdvanced.GenMonsterGroupComplex(STG.level_data, rt_enemy_force, guard_type),
            STG.toWP(pos), unit_gen_rad, bd_gen_range);
        foreach(var u in arr)
        {
            gurad_unit_group.AddUnit(u);
        }

        // Decoration buildings receive the grid pos and a fixed range of 5, not the world
        // position.
        if (this.leveldata.level_monster.deco_bd.Count > 0)
        {
            MonsterGenAdvanced.CreateDecoUnits(this.leveldata.level_monster.deco_bd, deco_bd_num, pos, 5);
        }
        gurad_unit_group.EVENT_ALL_DIE += OnGuradUnitsDie;
    }

    /// <summary>
    /// Guards are created later by the checker, so the enemy_force_mul changes made below still
    /// apply to them. Nodes with enemy_force 0 get no checker and never spawn guards on their own.
    /// </summary>
    public virtual void OnPrepare()
    {
        StopAllCoroutines();

        this.enemy_force_mul = 1;

        if (this.sd_node.enemy_force > 0)
        {
            OnPrepareMonsters(true, false, OnGuradUnitsDie);
        }

        // The integer Range excludes its upper bound, so the default is 1 or 2 unless the config
        // sets deco_bd_num.
        deco_bd_num = UnityEngine.Random.Range(1, 3);

        if (this.sd_node.main.Has("deco_bd_num"))
        {
            this.deco_bd_num = sd_node.main.GetAsInt("deco_bd_num");
        }


        if (this.sd_node.main.Has("distance_force"))
        {
            var hero_pos = this.leveldata.player_base.transform.position;
            var target_pos = this.pos.toVector();
            // The player base position is a Vector3 and is converted to Vector2 for this call, so
            // its z is ignored.
            float dis = Vector2.Distance(hero_pos, target_pos);

            // Example: distance 20 and distance_force 5 give enemy_force_mul = 1 + 20 × 5 / 100 =
            // 2.
            enemy_force_mul += dis * sd_node.main.GetAsFloat("distance_force") / 100;
        }
    }

    public virtual void OnUpdate()
    {
        if (STG.self.game_state == GameState.START)
        {
            this.Update(STG.game_delta_time);
        }
        playerCloseUpChecker?.Update();
    }

    public virtual void OnGuradUnitsDie(STG_Unit u)
    {
    }

    public virtual void OnLevelEnd()
    {

    }

    /// <summary>
    /// The completed flag makes the clear event, the level notice and the buildable refresh happen
    /// once until Reset clears it.
    /// </summary>
    public virtual void OnComplete(Vector3 wpos)
    {
        if (completed)
            return;
        completed = true;

        SingletonCMN<GlobalEvent>.self.EVENT_NODE_CLEARED?.Invoke(this);

        STG.level_data.OnNodeCleard(this);
        
        //지도에서 건설가능 표시를 제거한다
        STG.self.map_manager.RefreshBuildable();
    }

    /// <summary>
    /// The mini icon sits at the node and the world icon 3 units above it. Both are linked back to
    /// this node before Refresh.
    /// </summary>
    public void CreateIcon(bool with_world_icon = true)
    {
        GameObject node = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("MINI_NODE_ICON"));
        node.transform.position = STG.toWP(pos);
        icon_mini = node.GetComponent<FUI_NodeIcon>();
        icon_mini.node = this;
        icon_mini.Refresh();

        if (with_world_icon)
        {
            GameObject node2 = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("NODE_ICON"));
            node2.transform.position = STG.toWP(pos) + new Vector2(0, 3);
            icon = node2.GetComponent<FUI_NodeIcon>();
            icon.node = this;
            icon.Refresh();
        }
    }

    public void CreateResNodeBase()
    {
        GameObject ns = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("D_SP_nodeSpot_SPCL"));
        ns.transform.position = STG.toWP(pos);
        node_ground = ns.GetComponent<NodeSpot>();
        node_ground.SetState(0);
    }

    public virtual void Reset()
    {
        this.completed = false;
    }

    public void DoCompleteBossNode(Vector3 wpos)
    {
        this.OnComplete(wpos);
    }

    /// <summary>
    /// If the guards were never spawned, they are created now and the checker is switched off so a
    /// second group can't appear. The existing or new group is then wrapped in a wave and
    /// registered with STG.self.bosses.
    /// </summary>
    public AttackWave OrderGuradUnitsAttackWave()
    {
        if (gurad_unit_group == null)
        {
            CreateGuradUnits();
            if (playerCloseUpChecker != null)
            {
                playerCloseUpChecker.active = false;
            }
        }
        AttackWave aw = new AttackWave();
        aw.CreateWithGroup(gurad_unit_group);

        STG.self.bosses.AddWave(aw);
        //이미 하고 있을 수도 있으니 대상을 한번 재설정
        aw.ReselectTarget();
        return aw;
    }

    public virtual void PreGenerateUnit()
    {
    }
}
/// <summary>
/// 시작 지점
/// </summary>
public class Node_HomeBase : MapNode
{
    /// <summary>
    /// 종류 검사를 하지 않고 가드만 있음
    /// </summary>
    public override void OnPrepare()
    {
        // The home base gets the shared guard setup and both icons.
        base.OnPrepare();
        CreateIcon(true);
    }
}

public class Node_Resource : MapNode
{
    /// <summary>
    /// Selects which branch OnCoreUnitDestroyed takes, and so which side the next core belongs to.
    /// </summary>
    public Fraction owned_by_fraciton = Fraction.MONSTER;

    protected RES_TOWER_PROGRESS progress_renderer;

    public bool activated = false;

    public override void OnPrepare()
    {
        base.OnPrepare();

        CreateIcon(true);

        CreateResNodeBase();

        // Player-owned nodes start activated and completed, so OnComplete will not fire for them
        // until they are lost and retaken.
        if (this.sd_node.main.GetAsBool("is_player", false))
        {
            activated = true;
            completed = true;

            owned_by_fraciton = Fraction.PLAYER;
            BuildCoreUnit_Player();
        }
        else
        {
            activated = false;
            owned_by_fraciton = Fraction.MONSTER;
            BuildCoreUnit_Monster();
        }
    }

    /// <summary>
    /// Suffix "2" is the monster-owned icon and "1" the player-owned one.
    /// </summary>
    public virtual Sprite GetMiniIcon()
    {
        string st = "NODE_METAL_";

        Sprite icon;
        if (owned_by_fraciton == Fraction.MONSTER)
        {
            icon = IconDic.self.Get("system", st + "2");
        }
        else
        {
            icon = IconDic.self.Get("system", st + "1");
        }
        return icon;
    }

    public override void CreateGuradUnits()
    {
        // encoutered_res_node is shared across all resource nodes in the level. The first node
        // adds 0, the second 0.5, the third 1.0, and so on.
        enemy_force_mul += 0.5f * STG.level_data.encoutered_res_node;
        STG.level_data.encoutered_res_node++;

        base.CreateGuradUnits();
    }

    public virtual void BuildCoreUnit_Player()
    {
        VEffect.CreateAtPos("U_dropPodCystalMachine", STG.toWP(pos));
        // This coroutine runs on STG.level_data rather than on this node.
        STG.level_data.StartCoroutine(proc_BuildCoreUnit_PLayer());
    }

    public virtual void BuildCoreUnit_Monster()
    {
        string unit = "RES_MACHINE_BROKEN";
        if (!string.IsNullOrEmpty(sd_node.unit))
        {
            unit = sd_node.unit;
        }
        // The monster core uses sd_node.unit, falling back to RES_MACHINE_BROKEN. The player core
        // reads "unit" from the node config instead.
        var stgu = STG.self.BuildBD(unit, pos, Fraction.MONSTER, null);
        stgu.EVENT_Die += OnCoreUnitDestroyed;
        core_unit = stgu;
    }

    protected virtual IEnumerator proc_BuildCoreUnit_PLayer()
    {
        yield return 0.5f;
        
        string unit = sd_node.main.GetAsString("unit", "");
        if (string.IsNullOrEmpty(unit))
        {
            unit = "RES_MACHINE_METAL";
        }
        var stgu = STG.self.BuildBD(unit, pos, Fraction.PLAYER, null);
        stgu.EVENT_Die += OnCoreUnitDestroyed;
        stgu.GetComponentInChildren<Animator>().SetInteger("sp_int", 0);
        core_unit = stgu;
    }
    protected virtual void CreateProgress()
    {
        var spObj = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("RES_TOWER_PROGRESS"));
        progress_renderer = spObj.GetComponent<RES_TOWER_PROGRESS>();
        progress_renderer.transform.position = STG.toWP(this.pos);
    }

    /// <summary>
    /// Each core death flips ownership. A lost monster core hands the node to the player and
    /// completes it; a lost player core raises the node-lost event, points the event camera at it,
    /// and clears completed so OnComplete can fire again when it is retaken. A replacement core for
    /// the new owner is then built after a delay.
    /// </summary>
    public virtual void OnCoreUnitDestroyed(STG_Unit stg_unit)
    {
        if (owned_by_fraciton == Fraction.MONSTER)
        {
            STG.self.ui.imp_note.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG", "text_res_node"), SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG", "text_occupy_res_node"));
            StartCoroutine(proc_BuildCoreUnit_Player());
            owned_by_fraciton = Fraction.PLAYER;
            activated = true;
            node_ground.SetState(0);

            this.OnComplete(STG.toWP(pos));
        }
        else if (owned_by_fraciton == Fraction.PLAYER)
        {
            SingletonCMN<GlobalEvent>.self.EVENT_NODE_LOST?.Invoke(this);

            STG.self.event_cam.Show(STG.toWP(pos));
            STG.self.ui.imp_note.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG", "text_res_node"), SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG", "text_res_node_destroy"), true);
            StartCoroutine(proc_BuildCoreUnit_Monster());
            owned_by_fraciton = Fraction.MONSTER;
            activated = false;
            completed = false;
        }
    }

    /// <summary>
    /// Delays the rebuild, then goes through BuildCoreUnit_Player, which shows the drop-pod effect
    /// and starts the level_data coroutine.
    /// </summary>
    IEnumerator proc_BuildCoreUnit_Player()
    {
        yield return 1f;
        BuildCoreUnit_Player();
    }

    IEnumerator proc_BuildCoreUnit_Monster()
    {
        yield return 2f;
        BuildCoreUnit_Monster();
    }

    /// <summary>
    /// Drops a pickable where the unit passed by the all-died event stands; a null unit drops
    /// nothing.
    /// </summary>
    public override void OnGuradUnitsDie(STG_Unit u)
    {
        base.OnGuradUnitsDie(u);
        if (u)
        {
            Pickable.GenPickable(u.transform.position, false, Pickable.PickableType.BOTH);
        }
    }
}

public class Node_Resource_Box : Node_Resource
{
    public override void CreateGuradUnits()
    {
        base.CreateGuradUnits();
        // Adds three BOX units on a circle of radius 3 around the node. Each is flagged as a metal
        // reward, and roughly 30% of them are big.
        for (int i = 0; i < 3; i++)
        {
            var effObj = STG.self.CreateUnitFromSD("BOX", STG.toWP(this.pos) + UnityEngine.Random.insideUnitCircle.normalized * 3, Fraction.MONSTER);
            var boxOb = effObj.effect_host.GetEffect<Effect_UNIT_BOX_Reward>();
            boxOb.is_metal = true;
            boxOb.is_big = (UnityEngine.Random.Range(0f, 1f) > 0.7f);
        }
    }
}

public class Node_Resoruce_Instant : Node_Resource
{
    public override void OnPrepare()
    {
        base.OnPrepare();
        // Armed on each OnPrepare and spent on the first core destruction, so the reward pays once
        // per preparation. The base class has already flipped ownership when the reward starts.
        first_active = true;
    }

    public override void OnCoreUnitDestroyed(STG_Unit stg_unit)
    {
        base.OnCoreUnitDestroyed(stg_unit);
        if (first_active)
        {
            first_active = false;
            this.GetReward();
        }
    }
    /// <summary>
    /// Reads metal, eng and pickable from the node config. Missing keys leave 0, 0 and false, and
    /// those parts are skipped.
    /// </summary>
    public virtual void GetReward()
    {
        float metal = 0;
        float eng = 0;

        bool pickable = false;

        if (this.sd_node.main.Has("metal"))
        {
            metal = sd_node.main.GetAsFloat("metal");
        }
        if (this.sd_node.main.Has("eng"))
        {
            eng = sd_node.main.GetAsFloat("eng");
        }
        if (this.sd_node.main.Has("pickable"))
        {
            pickable = sd_node.main.GetAsBool("pickable");
        }

        StartCoroutine(proc_GetReward(metal, eng, pickable));
    }
    /// <summary>
    /// Steps are staggered by the yields. Metal and energy are added only in the fly-icon callback,
    /// once the icon finishes its flight.
    /// </summary>
    protected virtual IEnumerator proc_GetReward(float metal, float eng, bool pickable)
    {
        yield return 0.3f;

        if (pickable)
        {
            Pickable.GenPickable(STG.toWP(pos) + UnityEngine.Random.insideUnitCircle * 1.0f, sd_node.main.GetAsBool("big", false), Pickable.PickableType.BOTH);
        }

        yield return 0.3f;
        if (metal > 0)
        {
            STG.self.ui.fly_icon.DoFlyIcon(new Item(Item.ResType.METAL), STG.toWP(pos), () => { STG.self.metal += metal; });
            FloatText.CreateFloatText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "metal") + "+" + metal.ToString(), core_unit.GetBodyHead());
        }
        yield return 0.3f;
        if (eng > 0)
        {
            STG.self.ui.fly_icon.DoFlyIcon(new Item(Item.ResType.ENG), STG.toWP(pos), () => { STG.self.eng += eng; });
            FloatText.CreateFloatText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "eng") + "+" + eng.ToString(), core_unit.GetBodyHead());
        }
    }

    bool first_active = false;

}

/// <summary>
/// 기본적인 보상 노드
/// </summary>
public class Node_Reward : MapNode
{
    /// <summary>
    /// Index of this reward node, saved with the node. It sets the time limit and the UI slot
    /// (indexF1 - 1).
    /// </summary>
    [MustSave]
    public int indexF1;
    public bool received = false;
    protected bool time_up = false;
    public float total_time;
    public float time_rate = 1;

    protected STG_Unit stgu;
    protected Effect temp_boss_immune;

    protected bool immune = true;

    protected string name;
    protected string str_success;
    protected string str_failure;
    public override DynOb SaveOb()
    {
        DynOb ob = base.SaveOb();
        ob.SetKey("indexF1", this.indexF1);
        return ob;
    }
    public override void LoadOb(DynOb ob)
    {
        base.LoadOb(ob);
        this.indexF1 = ob.GetKey_Int("indexF1", 0);
    }

    public override void OnPrepare()
    {
        base.OnPrepare();
        this.name = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG", "text_reward_node");
        this.str_success = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG", "text_reward_node_done");
        this.str_failure = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG", "text_reward_node_miss");

        CreateIcon(true);
        // Example: indexF1 1 gives 600, 2 gives 900 and 3 gives 1200. GetTime counts this down
        // against played_time.
        this.total_time = (indexF1 - 1) * 300 + 600;
        // Only the exact string "PLAYER" makes a player unit; any other value builds a
        // monster-side unit.
        string fraction_str = this.sd_node.main.GetAsString("fraction", "MONSTER");

        //보상 노드 대상 유닛 생성
        if (String.IsNullOrEmpty(this.sd_node.unit))
        {
            // With no unit set, a BOX_SUPER building is used. A BD-type unit is built at the grid
            // pos; any other type is spawned at the world position.
            stgu = STG.self.BuildBD("BOX_SUPER", pos, fraction_str == "PLAYER" ? Fraction.PLAYER : Fraction.MONSTER);
        }
        else if(SDBase<SD_UNIT>.dic[this.sd_node.unit].unit_type == UNIT_TYPE.BD)
        {
            stgu = STG.self.BuildBD(this.sd_node.unit, pos, fraction_str == "PLAYER" ? Fraction.PLAYER : Fraction.MONSTER);
        }
        else
        {
            stgu = STG.self.CreateUnitFromSD(this.sd_node.unit, STG.toWP(this.pos), fraction_str == "PLAYER" ? Fraction.PLAYER : Fraction.MONSTER);
        }
        stgu.EVENT_Die += OnRewardNodeComplete;
        // Immunity defaults to on and is removed in OnGuradUnitsDie once the whole guard group is
        // dead.
        immune = this.sd_node.main.GetAsBool("immune", true);
        if (immune)
        {
            temp_boss_immune = stgu.effect_host.AddUnitEffect(SDBase<SD_Effect>.dic["BOSS_TEMP_IMMUNE"]);
        }
        time_up = false;
        received = false;

        this.time_rate = this.sd_node.main.GetAsFloat("time_rate", 1);

        STG.self.ui.boss_text.SetSubMSNText(string.Format("{0} {1} ({2})", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG", "hint_reward"), indexF1, GetCountDownText()), indexF1 - 1, this.icon_mini == null ? null : icon.GetSprite());
    }

    public override void Reset()
    {
        base.Reset();
        time_up = false;
        received = false;
    }
    /// <summary>
    /// Rewrites the mission line every frame as complete, failed or a live countdown. DoTimeUp runs
    /// only once, because it sets time_up.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (received)
        {
            STG.self.ui.boss_text.SetSubMSNText(string.Format("{0} {1} ({2})", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG", "hint_reward"), indexF1, SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "complete")), indexF1 - 1, this.icon_mini == null ? null : icon.GetSprite());
        }
        else
        {
            if (time_up)
            {
                STG.self.ui.boss_text.SetSubMSNText(string.Format("{0} {1} ({2})", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG", "hint_reward"), indexF1, SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "fail")), indexF1 - 1, this.icon_mini == null ? null : icon.GetSprite());
            }
            else
            {
                int time = GetTime();
                STG.self.ui.boss_text.SetSubMSNText(string.Format("{0} {1} ({2})", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG", "hint_reward"), indexF1, GetCountDownText()), indexF1 - 1, this.icon_mini == null ? null : icon.GetSprite());
                if (time < 0)
                {

                    DoTimeUp();
                }
            }
        }
    }
    /// <summary>
    /// Example: 605 seconds left gives m = 10 and s = 5, shown as "10:05".
    /// </summary>
    public string GetCountDownText()
    {
        int time = GetTime();
        int m = time / 60;
        int s = time - m * 60;

        return m.ToString() + ":" + s.ToString("00");
    }
    public override void OnGuradUnitsDie(STG_Unit u)
    {
        base.OnGuradUnitsDie(u);
        if (immune)
        {
            temp_boss_immune.host.RemoveEffect(temp_boss_immune);
        }
    }

    public int GetTime()
    {
        return (int)(this.total_time - STG.self.played_time);
    }
    /// <summary>
    /// time_up is set before the target dies, so if that death raises EVENT_Die,
    /// OnRewardNodeComplete ignores it and no reward is given.
    /// </summary>
    public virtual void DoTimeUp()
    {
        time_up = true;
        if (stgu != null)
        {
            stgu.DieAlt();
            VEffect.CreateAtPos("BS_RETURN_UNIT", stgu.transform.position);
        }

        if (icon_mini != null)
        {
            UnityEngine.Object.Destroy(icon_mini.gameObject);
        }

        if (icon != null)
        {
            UnityEngine.Object.Destroy(icon.gameObject);
        }

        STG.self.ui.imp_note.Show(this.name, str_failure, true);
        if (this.gurad_unit_group != null)
        {
            List<STG_Unit> toDestroy = new List<STG_Unit>();
            // The loop runs over a copy of the group's list, so it does not rely on that list
            // staying unchanged while units die.
            toDestroy.AddRange(this.gurad_unit_group.units);

            //4방에서 가드 유닛 소멸
            foreach (var u in toDestroy)
            {
                if (u != null && !u.dead)
                {
                    u.Die(true);
                    VEffect.CreateAtPos("BS_RETURN_UNIT", u.transform.position);
                }
            }
        }
        // Stops the checker so no guards spawn after the mission has failed.
        if (playerCloseUpChecker != null)
        {
            playerCloseUpChecker.active = false;
        }
    }

    /// <summary>
    /// Runs on the target's death. Completion is recorded here directly rather than through
    /// OnComplete, so OnNodeCleard and RefreshBuildable are not called for reward nodes.
    /// </summary>
    public virtual void OnRewardNodeComplete(STG_Unit u)
    {
        if (time_up == false)
        {
            received = true;
            STG.self.ui.imp_note.Show(this.name, str_success + reward_item?.ToRewardDes(), false);
            if (icon_mini)
            {
                UnityEngine.Object.Destroy(icon_mini.gameObject);
            }
            if (icon)
            {
                UnityEngine.Object.Destroy(icon.gameObject);
            }

            // Icons are removed on every call, but the clear event, the reward and the
            // side-mission counters are added only once.
            if (completed)
                return;
            completed = true;
            SingletonCMN<GlobalEvent>.self.EVENT_NODE_CLEARED?.Invoke(this);
            STG.level_data.final_level_rewards.Add(reward_item);

            leveldata.side_mission_progress++;
            leveldata.side_mission_times.Add(STG.self.played_time);
        }
    }
}
