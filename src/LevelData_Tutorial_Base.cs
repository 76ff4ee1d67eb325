/*
 * Base class for tutorial levels. It prepares the level with a working copy of the hero data and
 * writes that copy back to the campaign's hero data only when the level is won. It offers helpers
 * for tutorial scripts: spawning boxes and drop pods at map points, creating the base and target
 * nodes, and toggling named map decorations (gates, actors, progress bars, attack markers). It
 * also shows or hides command buttons, starts scripted waves, times steps and rings command
 * buttons. The decoration helpers scan STG.self.map_deco.named_actors, matching each pair's First
 * against the name; some act on every match and others stop at the first.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;

using UnityEngine.UI;

using TMPro;

using DG.Tweening;

using Random = UnityEngine.Random;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

public class LevelData_Tutorial_Base : LevelData
{
    public int tut_ind = 0;

    public override void Create(LevelConfigeration conf)
    {
        base.Create(conf);
        CreateNodeHelpDic();
    }

    public override void PrepareLevel()
    {
        STG.self.InitCmnValues();
        base.PrepareLevel();

        // Play works on this copy. LevelWin copies it back into cpscript.heroData and LevelLose
        // does not, so hero changes made during a lost level never reach the campaign data.
        temp_hero = new CP_HeroData();
        temp_hero.CloneFrom(cpscript.heroData);

        temp_hero.RefCMDToSTG();

        // Clears the step timers so GetStepTime starts fresh on each preparation.
        dic_step_time.Clear();
    }

 
    /// <summary>
    /// One MONSTER-fraction BOX per point. The points are converted with toVector, not STG.toWP.
    /// </summary>
    protected void CreateBox_Standard(List<Inctor2> points)
    {
  
        for (int i = 0; i < points.Count; i++)
        {
            Vector2 worldp = points[i].toVector();
            STG.self.CreateUnitFromSD("BOX", worldp, Fraction.MONSTER);
        }
    }

    /// <summary>
    /// Returns the created units in the same order as the points. is_no_rw selects the DROP_NO_RW
    /// definition instead of DROP.
    /// </summary>
    protected List<STG_Unit> CreateDrop_Tut(List<Inctor2> points, bool is_no_rw = false)
    {
        List<STG_Unit> tmp_res = new List<STG_Unit>();
        for (int i = 0; i < points.Count; i++)
        {
            Vector2 worldp = points[i].toVector();
            tmp_res.Add(STG.self.CreateUnitFromSD(is_no_rw ? "DROP_NO_RW" : "DROP", worldp, Fraction.MONSTER));
        }
        return tmp_res;
    }


    /// <summary>
    /// Spawns exactly four stationed player minibots, each at a random offset inside a unit circle
    /// around the dead pod's body centre.
    /// </summary>
    protected void On_DropPod_Die_GenUnit(STG_Unit obj)
    {
        for (int i = 0; i < 4; i++)
        {
            Vector3 wp = obj.GetBodyCenter()+ UnityEngine.Random.insideUnitCircle;
            STG.self.CreateUnitFromSD("T_HARDCORE_MINIBOT", wp, Fraction.PLAYER).SetAsStationed();
        }

    }

    /// <summary>
    /// Grid positions of every design point of type t, in map_design order, flipped with GetFlip
    /// before grid conversion. Returns an empty list if none match.
    /// </summary>
    protected List<Inctor2> GetNodeByType (MapEdPointType t)
    {
        List<Inctor2> tmp = new List<Inctor2>();
        foreach (var ep in map_design.points)
        {
            if (ep.type == t)
            {
                Inctor2 pos = STG.toGrid(GetFlip(ep.pos));
                tmp.Add(pos);
            }
        }
        return tmp;
    }


    public override void StartLevel()
    {
        base.StartLevel();
        STG.self.cam.DoIniOrtht();
        STG.self.StartGame();
        STG.self.paused = false;
        STG.self.ui.SetCommonElements(true);
    }

    /// <summary>
    /// Order matters. Progress and state are set first. Health carries over, falling back to 1500
    /// when there is no player base. The hero copy is written back before the end screen is shown
    /// and the game is saved.
    /// </summary>
    public override void LevelWin(Vector3? event_pos = null)
    {
        base.LevelWin(event_pos);
        main_mission_progress = 1;
        STG.self.game_state = GameState.ENDING;
        cpscript.state = STG_CP_STATE.LEVEL_WIN;

        if (level_reward != null)
        {
            final_level_rewards.Add(level_reward);
        }

        if (player_base == null)
        {
            cpscript.ghp_cur = 1500;
        }
        else
        {
            cpscript.ghp_cur = STG.self.ghp;
        }
        
       


        cpscript.heroData.CloneFrom(temp_hero);


        STG.self.ShowEndGameUI(true, false, event_pos);

        // Add New save
        SingletonCMN<GlobalObject>.self.Save_Main();
    }

    /// <summary>
    /// Unlike LevelWin, this neither writes the hero copy back nor saves.
    /// </summary>
    public override void LevelLose(Vector3? event_pos = null)
    {
        base.LevelLose(event_pos);
        STG.self.game_state = GameState.ENDING;
        cpscript.state = STG_CP_STATE.CP_FAILED;
        STG.self.ShowEndGameUI(false, true, event_pos);
    }

    /// <summary>
    /// Clears the current campaign and then returns to the MAIN scene.
    /// </summary>
    public override void OnGiveUp()
    {
        base.OnGiveUp();
        SingletonCMN<GlobalObject>.self.cur_compaign = null;
        SceneManager.LoadScene("MAIN");
    }



    public void DoBaseNode()
    {
        // The site pool is cleared first, so the random pick only draws from NODE_HOME and X_HOME
        // points.
        all_pos.Clear();
        AddNodeTypeToPool(MapEdPointType.NODE_HOME);
        AddNodeTypeToPool(MapEdPointType.X_HOME);
        this.start_pos = GetRandomSite();
        this.CreateNode(sd_level.node_base, start_pos).OnPrepare();
        // The base building comes from the hero definition. Its grid site is also stored as a
        // world position for camera and dialogue use.
        player_base = STG.self.BuildBD(cpscript.heroData.sd_hero.unit_base, start_pos, Fraction.PLAYER);
        STG.self.player_base_pos = STG.toWP(start_pos);
    }

    public void DoTargetNode()
    {

        all_pos.Clear();
        AddNodeTypeToPool(MapEdPointType.NODE_TARGET);
        AddNodeTypeToPool(MapEdPointType.X_BOSS);
        // Takes the first NODE_TARGET or X_BOSS site, not a random one. The node goes into
        // target_nodes through CreateNode and is also added to wave_nodes as the boss at index 0.
        Inctor2 pos = GetFirstSite();
        MapNode boss_node = this.CreateNode(sd_level.node_target, pos, target_nodes);
        boss_node.boss_ind = 0;
        boss_node.is_target_node = true;
        boss_node.is_wave_node = true;
        wave_nodes.Add(boss_node);
        boss_node.OnPrepare();

    }


    /// <summary>
    /// Writes navmesh area 1 at the grid cell of every actor with this name. OpenGate writes 0 at
    /// the same cells and plays the open animation, so the two calls act as a pair.
    /// </summary>
    public void SetupGate(string gate_name)
    {
        GameObject obstacle = Resources.Load<GameObject>("OBSTACLE");
        foreach (var decoratorActor in STG.self.map_deco.named_actors)
        {
            if (decoratorActor.First == gate_name)
            {
                STG.self.navmesh.SetArea(STG.toGrid(decoratorActor.Second.transform.position), 1);
            }

        }
    }

    public void OpenGate(string gate_name)
    {
        foreach (var decoratorActor in STG.self.map_deco.named_actors)
        {
            if (decoratorActor.First == gate_name)
            {
                decoratorActor.Second.GetComponentInChildren<Animator>().SetBool("open", true);
                STG.self.navmesh.SetArea(STG.toGrid(decoratorActor.Second.transform.position), 0);
            }

        }
    }

    public void ShowActor(string actor_name)
    {
        foreach (var decoratorActor in STG.self.map_deco.named_actors)
        {
            if (decoratorActor.First == actor_name)
            {
                decoratorActor.Second.gameObject.SetActive(true);
            }

        }
    }

    /// <summary>
    /// First match only. Returns null if no actor matches or the matching object has no
    /// Actor_Controller.
    /// </summary>
    public Actor_Controller GetActor(string actor_name)
    {
        foreach (var decoratorActor in STG.self.map_deco.named_actors)
        {
            if (decoratorActor.First == actor_name)
            {
                return decoratorActor.Second.GetComponent<Actor_Controller>();
            }
        }

        return null;
    }
    
    /// <summary>
    /// Falls back to the screen centre in world space when no actor has this name.
    /// </summary>
    public Vector3 GetActorPos(string actor_name)
    {
        foreach (var decoratorActor in STG.self.map_deco.named_actors)
        {
            if (decoratorActor.First == actor_name)
            {
                return decoratorActor.Second.gameObject.transform.position;
            }
        }
        return STG.getScreenCenterWP();
    }
    
    public void HideActor(string actor_name)
    {
        foreach (var decoratorActor in STG.self.map_deco.named_actors)
        {
            if (decoratorActor.First == actor_name)
            {
                decoratorActor.Second.gameObject.SetActive(false);
            }

        }
    }

    public void SetProgress(string progress_actor_name, float value)
    {
        foreach (var decoratorActor in STG.self.map_deco.named_actors)
        {
            if (decoratorActor.First == progress_actor_name)
            {
                decoratorActor.Second.GetComponent<Actor_Progress>().SetProgress(value);
            }

        }
    }

    /// <summary>
    /// Activates and fades in only the first matching marker. HideAttackTarget fades it out but
    /// leaves it active.
    /// </summary>
    public void ShowAttackTarget(string actor_name)
    {
        foreach (var decoratorActor in STG.self.map_deco.named_actors)
        {
            if (decoratorActor.First == actor_name)
            {
                decoratorActor.Second.gameObject.SetActive(true);
                decoratorActor.Second.gameObject.GetComponent<Actor_TutMarker_Attack>().FadeIn();
                return;
            }
        }
    }
    public void HideAttackTarget(string actor_name)
    {
        foreach (var decoratorActor in STG.self.map_deco.named_actors)
        {
            if (decoratorActor.First == actor_name)
            {
                decoratorActor.Second.gameObject.GetComponent<Actor_TutMarker_Attack>().FadeOut();
                return;
            }
        }
    }

    /// <summary>
    /// Builds a new LevelLogic from the SD_Level_Action entry for action_name and appends it to
    /// logics. An unknown name throws from the dictionary indexer.
    /// </summary>
    public virtual void StartWave(string action_name)
    {
        LevelLogic logic = new LevelLogic();
        logic.level = this;
        logic.Init(SDBase<SD_Level_Action>.dic[action_name]);
        this.logics.Add(logic);
    }

    /// <summary>
    /// Returns null for an unknown command name. Otherwise it shows the command and flags the UI
    /// dirty.
    /// </summary>
    public EqCmd ShowCmd(string cmd_name)
    {
        if (STG.self.dic_cmd.ContainsKey(cmd_name))
        {
            EqCmd cmd = STG.self.dic_cmd[cmd_name];
            cmd.is_show = true;
            STG.self.ui.dirty = true;
            return cmd;
        }
        return null;
    }

    public EqCmd HideCmd(string cmd_name)
    {
        if (STG.self.dic_cmd.ContainsKey(cmd_name))
        {
            EqCmd cmd = STG.self.dic_cmd[cmd_name];
            cmd.is_show = false;
            STG.self.ui.dirty = true;
            return cmd;
        }
        return null;
    }

    /// <summary>
    /// Covers all three equipped lists (skills, buildings, troops) and flags the UI dirty once at
    /// the end.
    /// </summary>
    public void ShowAllCmd()
    {
        foreach (EqCmd c in STG.self.eq_skill)
        {
            c.is_show = true;
        }
        foreach (EqCmd c in STG.self.eq_bd)
        {
            c.is_show = true;
        }
        foreach (EqCmd c in STG.self.eq_troop)
        {
            c.is_show = true;
        }
        
        STG.self.ui.dirty = true;
    }

    public void HideAllCmd()
    {

        foreach (EqCmd c in STG.self.eq_skill)
        {
            c.is_show = false;
        }
        foreach (EqCmd c in STG.self.eq_bd)
        {
            c.is_show = false;
        }
        foreach (EqCmd c in STG.self.eq_troop)
        {
            c.is_show = false;
        }
       
        STG.self.ui.dirty = true;
    }





    /// <summary>
    /// Shows the completion dialogue, then waits the given delay (default 4) before calling
    /// LevelWin.
    /// </summary>
    protected IEnumerator Proc_Level_Win(float delay = 4)
    {
       
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TUT_2", "dialogue_level_complete"));
        yield return delay;
        LevelWin();
    }

    /// <summary>
    /// Last played_time recorded for each step index.
    /// </summary>
    protected Dictionary<int, float> dic_step_time = new Dictionary<int, float>();
    /// <summary>
    /// The first call for an index records the time and returns played_time itself, not 0. Later
    /// calls return the time elapsed since the stamp and re-stamp only if update is true. For
    /// example: at 10 it returns 10; at 13 it returns 3 and stamps 13; at 15 with update false it
    /// returns 2; at 16 it returns 3.
    /// </summary>
    protected float GetStepTime(int ind = 0,bool update = true)
    {
        if (!dic_step_time.ContainsKey(ind))
        {
            dic_step_time.Add(ind, STG.self.played_time);
            return STG.self.played_time;
        }
        float res = STG.self.played_time - dic_step_time[ind];
        if (update)
        {
            dic_step_time[ind] = STG.self.played_time;
        }


        return res;
    }

    public List<STG_Unit> CreateBox()
    {
        List<STG_Unit> tmp_res = new List<STG_Unit>();
        box_poses.Clear();
        int big_box_num = 1;
        // With one big box, each position rolls an 8% chance of being big.
        float big_box_rate = 0.08f * big_box_num;

        foreach (var ep in map_design.points)
        {
            // Box positions are the design points whose type is the enum's default value.
            if (ep.type == default(MapEdPointType))
            {
                box_poses.Add(GetFlip(ep.pos));
            }
        }

        bool has_big_box = false;
        for (int i = 0; i < box_poses.Count; i++)
        {
            Vector2 worldp = box_poses[i];
            float roll = Random.Range(0f, 1f);
            // The last position is forced to big if none rolled big earlier, so any non-empty set
            // gets at least one big box. Earlier rolls can still produce more than one.
            if (!has_big_box && i == box_poses.Count - 1 && big_box_num > 0)
            {
                roll = 0f;
            }

            bool is_big = false;
            if (roll < big_box_rate)
            {
                is_big = true;
                has_big_box = true;
            }

            STG_Unit box = null;
            if (!is_big)
            {
                box = STG.self.CreateUnitFromSD("BOX", worldp, Fraction.MONSTER);
            }
            else
            {
                box = STG.self.CreateUnitFromSD("BOX_BIG", worldp, Fraction.MONSTER);
                // Marks the reward effect as big so it matches the BOX_BIG unit.
                box.effect_host.GetEffect<Effect_UNIT_BOX_Reward>().is_big = true;
            }
            tmp_res.Add(box);
        }
        return tmp_res;
    }

    /// <summary>
    /// Accepts an EqCmd or SD_Cmd and ends at once for anything else. It retries the button lookup
    /// up to 100 times, yielding between tries. On the first hit it starts the ring effect once and
    /// stops.
    /// </summary>
    private System.Collections.IEnumerator _RingCMD(object cmd)
    {


        EqCmd eq = cmd as EqCmd;
        SD_Cmd sd = cmd as SD_Cmd;
        if (eq != null || sd != null)
        {

            for (int i = 0; i < 100; i++)
            {
                Transform _t = eq != null ?
                   STG.self.ui.bottom_cmds.GetCMDBTN(eq) :
                   STG.self.ui.bottom_cmds.GetCMDBTN(sd);

                if (_t != null)
                {
                    STG_CMD_BTN ST_CMD = _t.GetComponent<STG_CMD_BTN>();
                    if (ST_CMD != null)
                    {
                        ST_CMD.btn_renderer.StartRingFx();
                    }
                    yield break;
                }
                yield return 0f;
            }

        }
        yield break;
    }

    protected void RingCMD(EqCmd cmd)
    {
        StartCoroutine(_RingCMD(cmd));
    }
    protected void RingCMD(SD_Cmd sd)
    {

        StartCoroutine(_RingCMD(sd));
    }
    /// <summary>
    /// Looks up the button immediately, without the retry loop, so the button must already exist.
    /// </summary>
    protected void StopRingCMD(EqCmd cmd)
    {
        STG_CMD_BTN ST_CMD = STG.self.ui.bottom_cmds.GetCMDBTN(cmd).GetComponent<STG_CMD_BTN>();
        if (ST_CMD != null)
        {
            ST_CMD.btn_renderer.StopRingFx();
        }
    }
    protected void StopRingCMD(SD_Cmd sd)
    {

        STG_CMD_BTN ST_CMD = STG.self.ui.bottom_cmds.GetCMDBTN(sd).GetComponent<STG_CMD_BTN>();
        if (ST_CMD != null)
        {
            ST_CMD.btn_renderer.StopRingFx();
        }

    }

}
