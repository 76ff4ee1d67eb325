/*
 * Runs a boss level in which bombs are built on target nodes to bring down a master-brain boss.
 * PrepareLevel finds the boss, copies the target nodes into bomb_nodes sorted by distance from the
 * player base, and raises enemy strength on the farther ones. OnBombBuild updates the count and
 * bars, and may start proc_Bomb, a cutscene that pulls nearby player units back, detonates the
 * node and blocks its bridge. ani_lock makes overlapping cutscenes play one after another, and the
 * last bomb's cutscene hands over to proc_Win.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelData_BUG_Brain : LevelData_StandardAssault {
    /// <summary>
    /// A fixed copy taken at preparation. OnNodeCleard does not shrink it as it does target_nodes,
    /// so its Count stays the total bomb count used in the text and the progress math.
    /// </summary>
    List<MapNode> bomb_nodes = new List<MapNode>();

    STG_Unit boss;
    int bomb_num;
    UI_LEVEL_SP_1_5 bar_boss;
    /// <summary>
    /// True while a proc_Bomb cutscene holds the camera and input; any later bomb cutscene waits on
    /// it.
    /// </summary>
    bool ani_lock;

    public override void PrepareLevel() {
        base.PrepareLevel();

        // Takes the first unit whose static data name is the master brain and turns off its
        // collider; with no match, boss stays null and an error is logged.
        foreach (var i in STG.self.unit_manager.all.Keys)
            if (i.sd.name == "BOSS_BUG_MASTER_BRAIN") {
                boss = i;
                boss.no_collider = true;
                break;
            }
        if (boss == null)
            Debug.LogError("搜寻不到主脑：BOSS_BUG_MASTER_BRAIN");
        bomb_num = 0;
        bomb_nodes.Clear();
        bomb_nodes.AddRange(target_nodes);
        bar_boss = (sp_ui as UI_LEVEL_SP_1_5);
        bar_boss.SetProgress(1f);
        // Sorts in ascending order of distance from the player base; the distance difference is
        // cast to int to form the comparison result.
        bomb_nodes.Sort((MapNode lhs, MapNode rhs)=>(int)(Inctor2.Distance(player_base.bd_pos,lhs.pos)- Inctor2.Distance(player_base.bd_pos, rhs.pos)));
        // The nearest node keeps its strength, the next two get 1.25 and 1.5, and the rest get 2;
        // e.g. distances 3, 7, 12 and 20 give unchanged, 1.25, 1.5 and 2.
        for(int i = 0; i < bomb_nodes.Count; i++)
        {
            switch (i)
            {
                case 0: break;
                case 1: bomb_nodes[i].enemy_force_mul = 1.25f;break;
                case 2: bomb_nodes[i].enemy_force_mul = 1.5f;break;
                default: bomb_nodes[i].enemy_force_mul = 2f; break;
            }
        }
        ani_lock = false;
    }

    #region 流程

    protected override IEnumerator proc_Wait()
    {
        STG.self.cam.SetOrth(3f, 0f);
        Vector3 target = Vector3.zero;
        if (boss == null)
            target = STG.toWP(target_nodes[0].pos) + new Vector2(0f, 1f);
        else
            target = boss.GetBodyCenter();
        STG.self.fow.AddPermenentRevealer(target, 2.5f);
        STG.self.cam.LookAt(target);
        STG.self.ui.movie.Show();
        STG.self.input.enabled = false;
        yield return 2f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("BUG_BRAIN", "dialogue_start_1"), -1f);
        yield return 4f;
        // Pans over each target node in turn before the second dialogue line.
        foreach (var i in target_nodes)
        {
            STG.self.cam.LookAt(i.pos + new Vector2(0f, 1f));
            yield return 2f;
        }
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("BUG_BRAIN", "dialogue_start_2"), -1f);
        yield return 5f;
        STG.self.ui.movie.Hide(0f);
        yield return 0.5f;
        STG.self.ui.StartGameProcess();
        STG.self.input.enabled = true;
        yield return 2f;
        SingletonCMN<SFX>.self.Play(SFX.lib.ui_map_hint, SoundChannel.UI, true);
        STG.self.ui.boss_text.SetMainMSNText(string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("BUG_BRAIN", "text_place_bomb"),0, bomb_nodes.Count), ConstData.GetMainMsnIcon(ConstData.MAIN_MISSION_TYPE.ROCKET));
    }
    #endregion


    public override void OnNodeCleard(MapNode node)
    {
        if (node.is_target_node)
            target_nodes.Remove(node);
    }

    public void OnBombBuild(MapNode node)
    {
        // The counter rises on every call, but the cutscene only plays when the node's definition
        // name equals the level's configured target node.
        bomb_num++;
        STG.self.ui.boss_text.SetMainMSNText(string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("BUG_BRAIN", "text_place_bomb"), bomb_num, bomb_nodes.Count), ConstData.GetMainMsnIcon(ConstData.MAIN_MISSION_TYPE.ROCKET));
            if (node.sd_node.name==sd_level.node_target)
        {
            StartCoroutine(proc_Bomb(node, bomb_num >= bomb_nodes.Count));
        }
        // With 4 bomb nodes and 1 bomb built, the boss bar drops to 0.75 and mission progress
        // rises to 0.25.
        bar_boss.SetProgress(1f-(float)bomb_num / (float)bomb_nodes.Count);
        main_mission_progress = (float)bomb_num / (float)bomb_nodes.Count;
    }

    protected IEnumerator proc_Bomb(MapNode node,bool is_final)
    {
        // Polls until any running bomb cutscene releases the lock.
        while (ani_lock)
            yield return 0f;
        ani_lock = true;
        STG.self.ui.SetMovieState(true);
        STG.self.input.enabled = false;
        STG.self.cam.LookAt(node.pos.toVector());
        yield return 1f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("BUG_BRAIN", "dialogue_bomb_1"), -1f);

        // The retreat point is the flipped position of this node's first listed neighbour.
        Vector2 pos = GetFlip(dic_pos_node[node.pos].next_pos[0].pos);
        List<STG_Unit> near_unit = new List<STG_Unit>();
        ConstData.GetNearUnitsNoAlloc(near_unit, node.pos.toVector(), 10f, Fraction.PLAYER);
        // Player units within 10 of the node drop any battalion setup effect, leave their station
        // and are sent to a random spot within 3 of the retreat point.
        foreach(var i in near_unit)
        {
            var t = i.effect_host.GetEffect<Effect_UNIT_S_BATTALION_SETUP>();
            if(t!=null)
            {
                t.tobedel = true;
                t.OnEnd();
            }
            if (i.stationed)
                i.UnStation();
            i.unit_ai.OnCmdMove((Vector3)(pos + Random.insideUnitCircle*3f), true);
        }
        yield return 4f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("BUG_BRAIN", "dialogue_bomb_2"), -1f);
        yield return 4f;
        STG.self.ShakeScreen(Camera.main.transform.position,0.2f,2);
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("BUG_BRAIN", "dialogue_count_3"), -1f);
        yield return 1f;
        STG.self.ShakeScreen(Camera.main.transform.position, 0.4f, 2);
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("BUG_BRAIN", "dialogue_count_2"), -1f);
        yield return 1f;
        STG.self.ShakeScreen(Camera.main.transform.position, 0.6f, 2);
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("BUG_BRAIN", "dialogue_count_1"), -1f);
        yield return 1f;
        node.core_unit.Die(true);
        VEffect.CreateAtPos("B_V2_ROCKET_AREA_EXPLO", STG.toWP(node.pos));
        // Monsters within 8 of the node are killed after its core unit; near_unit is reused for
        // this query.
        ConstData.GetNearUnitsNoAlloc(near_unit, node.pos.toVector(), 8f, Fraction.MONSTER);
        foreach (var i in near_unit)
            i.Die(true);

        
        string pos_name = dic_pos_node[node.pos].name;

        string bridge_name = null;

        // Only positions named BOSS1 to BOSS3 have a bridge; that actor becomes unpassable and
        // shows sprite 1.
        switch (pos_name)
        {
            case "BOSS1": bridge_name = "BRIDGE_1"; break;
            case "BOSS2": bridge_name = "BRIDGE_2"; break;
            case "BOSS3": bridge_name = "BRIDGE_3"; break;
        }
        if (bridge_name != null)
        {
            var ac1 = STG.self.map_deco.GetActor(bridge_name);
            ac1.UnPassable();
            ac1.SetSprite(1);
        }

        yield return 2f;
        // The last bomb leads to proc_Win; otherwise the camera returns to the retreat point and
        // input comes back. The lock is released in both cases.
        if (is_final)
        {
            StartCoroutine(proc_Win(node.pos.toVector()));
        }else
        {
            STG.self.cam.LookAt(pos);
            STG.self.ui.SetMovieState(false);
            STG.self.input.enabled = true;
        }
        ani_lock = false;
    }

    protected override IEnumerator proc_Win(Vector3 pos)
    {
        yield return 1f;
        STG.self.cam.LookAt(boss.transform.position);
        boss.Die(true);
        yield return 0.5f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("BUG_BRAIN", "dialogue_end"), -1f);

        yield return 4f;
        LevelWin();
    }
}
