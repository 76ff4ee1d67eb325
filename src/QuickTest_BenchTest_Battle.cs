/*
 * Runs a battle benchmark. OnStart seeds Random, finds the home and boss points, and sets up the
 * waves. Every interval (60 seconds by default), OnUpdate spawns the player group at home and the
 * enemy group at the boss point, with each side marching at the other. It then advances the bottom
 * command bar one mode and replays a drag of that mode's first command. AddCmd grants a fixed
 * loadout once, on the first level-start event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuickTest_BenchTest_Battle : QuickTestScript
{
    float wave_interval;
    float timer;

    Vector2 pos_player;
    Vector2 pos_enemy;

    /// <summary>
    /// One unit is spawned per entry each wave, so repeated names spawn several units. Every name
    /// must exist in SDBase&lt;SD_UNIT&gt;.dic.
    /// </summary>
    string[] player_group = new string[]
    {
        "T_HARDCORE_FORTRESS" , "T_HARDCORE_FORTRESS"  , "T_HARDCORE_MINIBOT"  , "T_HARDCORE_MINIBOT" ,
        "T_HARDCORE_FIRE_SPRAY" , "T_HARDCORE_FIRE_SPRAY" , "T_HARDCORE_FIRE_WALKER" , "T_HARDCORE_FIRE_WALKER" , "T_HARDCORE_ULTIMATE" 

    };

    string[] enemy_group = new string[]
    {
        "T_BUG_SHOCK_ELITE", "T_BUG_SHOCK_ELITE", "T_BUG_SHOCK2", "T_BUG_SHOCK2", "T_BUG_MELEE_ELITE", "T_BUG_MELEE2", "T_BUG_MELEE2" , "T_BUG_MELEE" , "T_BUG_BOMB_ELITE" , "T_BUG_SELF_HEAL" 
    
    };


    public override void OnStart()
    {
        base.OnStart();

        // A fixed seed makes Random produce the same sequence on every run.
        Random.InitState(0);

        // If several points share a type, the last one wins. If none is found, the position stays
        // at (0,0).
        foreach (MapDesignPos md in STG.level_data.map_design.points)
        {
            if(md.type == MapEdPointType.X_HOME)
            {
                pos_player = md.pos;
            }
            if(md.type == MapEdPointType.X_BOSS)
            {
                pos_enemy = md.pos;
            }
        }
        wave_interval = po.GetAsFloat("interval", 60);
        // Starting at the interval makes the first wave spawn on the first update that adds any
        // time.
        timer = wave_interval;
        use_update = true;

        // AddCmd unsubscribes itself, so the loadout is granted only once.
        SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_START += AddCmd;
        STG.self.cam.SetOrth(8, 0);
    }


    public void AddCmd()
    {
        STG.self.AddCmdByCategory(EqCmd.CreateFromString("T_HARDCORE_MINIBOT", CmdPurpose.HERO_MAIN), CMD_CATEGORY.TROOP, false);
        STG.self.AddCmdByCategory(EqCmd.CreateFromString("B_HARDCORE_BUNKER", CmdPurpose.HERO_MAIN), CMD_CATEGORY.BD, false);
        STG.self.AddCmdByCategory(EqCmd.CreateFromString("S_HARDCORE_GRENADE_A", CmdPurpose.HERO_MAIN), CMD_CATEGORY.SKILL, false);
        STG.self.AddCmdHeroUnit(EqCmd.CreateFromString("H_HARDCORE", CmdPurpose.HERO_LEADER));
        STG.self.ui.dirty = true;
        SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_START -= AddCmd;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        timer += STG.game_delta_time;
        // Subtracting the interval instead of zeroing keeps the overshoot. Example: interval 60,
        // timer 60.3 leaves 0.3 toward the next wave.
        if (timer > wave_interval)
        {
            timer -= wave_interval;
            // Indexing the offsets by unit relies on FormatPos returning at least as many offsets
            // as there are units.
            List<Vector2> player_grid_pos = FormatPos(player_group.Length);
            for (int i = 0; i < player_group.Length; i++)
            {
                string unit_name = player_group[i];
                STG_Unit s =  STG_Unit.CreateUnit(SDBase<SD_UNIT>.dic[unit_name], Fraction.PLAYER, pos_player + player_grid_pos[i]);
                s.UnStation();
                s.unit_ai.guard_pos = pos_enemy;
                s.move.MoveTo(pos_enemy);
            }

            List<Vector2> enemy_grid_pos = FormatPos(enemy_group.Length);
            for (int i = 0; i < enemy_group.Length; i++)
            {
                string unit_name = enemy_group[i];
                STG_Unit s = STG_Unit.CreateUnit(SDBase<SD_UNIT>.dic[unit_name], Fraction.MONSTER, pos_enemy + enemy_grid_pos[i]);

                s.unit_ai.guard_pos = pos_player;
                s.move.MoveTo(pos_player);
            }


            // Cycles NONE → TROOP → BD → SKILL → ITEM → NONE, one step per wave. Entering TROOP
            // also drops an S_BURN_ITEM pickable at the origin. Every step except the return to
            // NONE drags the first command of the new mode's list, with buildings dropped 4 units
            // left of the origin.
            switch (STG.self.ui.current_mode)
            {
                case UI_STG_BOTTOM.SHOW_MODE.NONE:
                    Pickable.GenPickable(Vector3.zero, SDBase<SD_Cmd>.dic["S_BURN_ITEM"], false, false);
                    STG.self.ui.bottom_cmds.ChangeMode(UI_STG_BOTTOM.SHOW_MODE.TROOP);

                    if (STG.self.eq_troop.Count > 0)
                    {
                        StartCoroutine(proc_use_cmd(STG.self.eq_troop[0],Vector3.zero));
                    }
                    
                    break;
                case UI_STG_BOTTOM.SHOW_MODE.TROOP:
                    STG.self.ui.bottom_cmds.ChangeMode(UI_STG_BOTTOM.SHOW_MODE.BD);
                    if (STG.self.eq_bd.Count > 0)
                    {
                        StartCoroutine(proc_use_cmd(STG.self.eq_bd[0], Vector3.left*4));
                    }
                    break;
                case UI_STG_BOTTOM.SHOW_MODE.BD:
                    STG.self.ui.bottom_cmds.ChangeMode(UI_STG_BOTTOM.SHOW_MODE.SKILL);
                    if (STG.self.eq_skill.Count > 0)
                    {
                        StartCoroutine(proc_use_cmd(STG.self.eq_skill[0], Vector3.zero));
                    }
                    break;
                case UI_STG_BOTTOM.SHOW_MODE.SKILL:
                    STG.self.ui.bottom_cmds.ChangeMode(UI_STG_BOTTOM.SHOW_MODE.ITEM);
                    if (STG.self.eq_item.Count > 0)
                    {
                        StartCoroutine(proc_use_cmd(STG.self.eq_item[0], Vector3.zero));
                    }
                    break;
                case UI_STG_BOTTOM.SHOW_MODE.ITEM:
                    STG.self.ui.bottom_cmds.ChangeMode(UI_STG_BOTTOM.SHOW_MODE.NONE);
                    break;
            }
        }
    }



    /// <summary>
    /// Simulates a drag. It waits one frame, because Unity treats a yielded float as a plain wait,
    /// then selects the command's button and enters dragging. It moves the drag point from the
    /// button toward wpos, exits dragging and releases at wpos. It stops early if the button is not
    /// found.
    /// </summary>
    IEnumerator proc_use_cmd(EqCmd cmd, Vector3 wpos)
    {
        yield return 1f;

        Transform trans = STG.self.ui.bottom_cmds.GetCMDBTN(cmd);
        Vector3 start_pos = STG.self.ui.bottom_cmds.transform.position;


        if (trans)
        {
            STG.self.SelectButton(trans.GetComponent<CMN_BTN>());
            STG.self.EnterDragging(cmd.sd.type);
            start_pos = trans.transform.position;
        }
        else
        {
            yield break;
        }

        // Lerp takes elapsed seconds as t, so the loop ends with t near 0.5, about halfway from
        // the button to wpos, before the release at wpos.
        float timer = 0;
        while (timer < 0.5f)
        {
            timer += STG.game_delta_time;
            cmd.OnDragMove(Vector3.Lerp(start_pos, wpos, timer));
            yield return STG.game_delta_time;
        }
        STG.self.ExistDragging();
        cmd.OnRemoteRelease(wpos, Camera.main.WorldToScreenPoint(wpos), false, false);
    }

    /// <summary>
    /// Returns a square grid of offsets from 1−dim to dim on each axis, with dim =
    /// ceil(sqrt(count)/2), so it can hold more points than count. Example: count 9 gives dim 2 and
    /// x, y in −1..2, which is 16 offsets starting at (−1,−1). count 0 or 1 gives the single offset
    /// (0,0).
    /// </summary>
    public List<Vector2> FormatPos(int count)
    {

        List<Vector2> ret = new List<Vector2>();

        if(count <= 1)
        {
            ret.Add(Vector2.zero);
            return ret;
        }

        int dim = Mathf.CeilToInt(Mathf.Sqrt(count)/2);
        for (int x = 1 - dim; x <= dim; x++)
        {
            for (int y = 1 - dim; y <= dim; y++)
            {
                ret.Add(new Vector2(x,y));
            }
        }    
        return ret; 
    }
}
