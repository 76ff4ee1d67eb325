/*
 * Asset that holds the game's localized sound and music clips as fields. Its helpers pick a random
 * battle track and an ambience for a stage.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu]
public class SoundLib : ScriptableObject
{
    public Localized_AC voice_building_end;
    public Localized_AC voice_training_end;
    public Localized_AC voice_enemy_detected;
    public Localized_AC voice_insufficient;
    public Localized_AC voice_underattack;
    public Localized_AC ac_menu_click;
    public Localized_AC ac_menu_click_error;
    public Localized_AC ac_comfirm_long;
    public Localized_AC ac_cam_gamestart;
    public Localized_AC ac_stg_cmd;
    public Localized_AC ac_panel_open;
    public Localized_AC ac_panel_close;
    public Localized_AC victory;
    public Localized_AC lose;
    public Localized_AC building_start;
    public Localized_AC building_end;
    public Localized_AC ac_box_open;
    public Localized_AC ac_pickable;
    public Localized_AC ac_purchase;
    public Localized_AC ac_msn_update;
    public Localized_AC ac_msn_completed;
    public Localized_AC ac_msn_failed;
    public Localized_AC ac_help_link;

    public Localized_AC ac_new_stage_start;
    public Localized_AC ac_new_stage_appear;

    public Localized_AC[] bgm_battle;
    public Localized_AC bgm_menu;
    public Localized_AC bgm_cp;

    public Localized_AC ui_map_hint;
    public Localized_AC ui_map_secret;

    public Localized_AC ui_text_start;
    public Localized_AC ui_text_talking;

    public List<Localized_AC> ambs;

    /// <summary>
    /// Picks uniformly from bgm_battle. The integer Range excludes its upper bound, so each index
    /// is reachable and none lies past the end, but an empty array throws.
    /// </summary>
    public Localized_AC GetRandomBattle()
    {
        return bgm_battle[UnityEngine.Random.Range(0, bgm_battle.Length)];
    }
    /// <summary>
    /// The stage named ALL_RANDOM gets any ambience at random. Every other stage uses its index
    /// into ambs, so ambs needs an entry for each stage index in use.
    /// </summary>
    public Localized_AC GetStageAmb(SD_Stage stage)
    {
        if (stage.name == "ALL_RANDOM")
        {
            return ambs[Random.Range(0, ambs.Count)];
        }
        else
            return ambs[stage.index];
    }
}
