/*
 * Builds a defence reward node: the first hero to enter spawns the guards and starts a countdown
 * from the node's "time" value, shown on the node unit's sp bar. When the timer reaches zero,
 * because time ran out or every guard died, the reward completes normally. A completion while time
 * still remains instead shows a miss note, releases the detector, sets time_up and destroys both
 * icons. In both cases any guard still alive is killed with a return effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Node_Reward_Def : Node_Reward_Detector
{
    bool is_start;
    float timer;

    public override void OnPrepare()
    {
        base.OnPrepare();
        hero_menu_detector.EVENT_FIRST_IN += OnHeroFirstIn;
        is_start = false;
        str_success = GlobalLocalization.self.GetLocalizedString(XUI.STG, "text_reward_def_done");
    }
    public void OnHeroFirstIn()
    {
        CreateGuradUnits();
        is_start = true;
        timer = sd_node.main.GetAsFloat("time", 30);
        stgu.sp_value_max = timer;
        // Plain assignment replaces any handler already on the event. When all guards die the
        // timer drops to zero, so the next update completes the node.
        gurad_unit_group.EVENT_ALL_DIE = (STG_Unit last_u) => { timer = 0; };
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (is_start)
        {
            timer -= STG.game_delta_time;

            stgu.sp_value = timer;

            if (timer <= 0)
            {
                stgu.sp_value_max = -1;
                OnRewardNodeComplete(stgu);
                is_start = false;
            }
        }
    }

    public override void OnRewardNodeComplete(STG_Unit unit)
    {
        if (timer <= 0)
            base.OnRewardNodeComplete(unit);
        else
        {
            STG.self.ui.imp_note.Show(GlobalLocalization.self.GetLocalizedString(XUI.STG, "text_reward_node"), GlobalLocalization.self.GetLocalizedString(XUI.STG, "text_reward_def_miss"), true);

            hero_menu_detector.Release();
            hero_menu_detector = null;
            time_up = true;
            VEffect.CreateAtPos("BS_RETURN_UNIT", stgu.transform.position);
            UnityEngine.Object.Destroy(icon_mini.gameObject);
            UnityEngine.Object.Destroy(icon.gameObject);
            if (playerCloseUpChecker != null)
                playerCloseUpChecker.active = false;
        }

        if (gurad_unit_group != null)
        {
            // A copy of the list is used so the loop is unaffected if Die changes the group's own
            // list.
            List<STG_Unit> ulist = new List<STG_Unit>();
            ulist.AddRange(gurad_unit_group.units);
            foreach (STG_Unit u in ulist)
                if (!u.dead)
                {
                    u.Die(true);
                    VEffect.CreateAtPos("BS_RETURN_UNIT", u.transform.position);

                }
            
        }
    }

    public override void CreateGuradUnits()
    {
        base.CreateGuradUnits();

        foreach(STG_Unit u in gurad_unit_group.units)
        {           
            VEffect.CreateAtPos("BS_RETURN_UNIT", u.transform.position);
            // Every guard is told to guard the node unit's position, so guards gather around it.
            u.unit_ai.guard_pos = stgu.transform.position;
        }
    }

    /// <summary>
    /// This empty override keeps the base monster preparation from running, so this node's guards
    /// come only from OnHeroFirstIn.
    /// </summary>
    public override void OnPrepareMonsters(bool is_prepare, bool warning, Action<STG_Unit> cb_all_died)
    {
    }
}
