/*
 * Builds a reward node whose result is decided at level end, where it completes with no unit. Its
 * guards appear with a return effect and guard the node unit's position. The empty
 * OnPrepareMonsters override means the base monster preparation never runs.
 */
using System;
using UnityEngine;

public class Node_Reward_SimpleDef : Node_Reward
{

    public override void OnPrepare()
    {
        base.OnPrepare();
        name = GlobalLocalization.self.GetLocalizedString(XUI.STG, "text_reward_def_node");
        str_success = GlobalLocalization.self.GetLocalizedString(XUI.STG, "text_reward_def_complete");
        str_failure = GlobalLocalization.self.GetLocalizedString(XUI.STG, "text_reward_def_fail");
    }

    public override void OnLevelEnd()
    {
        base.OnLevelEnd();
        // Completion is passed a null unit, so the base completion must accept null here.
        OnRewardNodeComplete(null);
    }

    public override void CreateGuradUnits()
    {
        base.CreateGuradUnits();

        foreach (STG_Unit u in gurad_unit_group.units)
        {
            VEffect.CreateAtPos("BS_RETURN_UNIT", u.transform.position);
            u.unit_ai.guard_pos = stgu.transform.position;
        }
    }

    public override void OnPrepareMonsters(bool is_prepare, bool warning, Action<STG_Unit> cb_all_died)
    {
    }
}
