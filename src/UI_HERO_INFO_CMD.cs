/*
 * Hero page that lists the hero's commands. It gathers the entries of up to three preset command
 * lists into one button list, and each button opens pop_cmd_info for its command. It also opens
 * the hero's tech tree window by name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_HERO_INFO_CMD : UI_WINDOW, IUIHero
{
    public UI_BTN_LIST cmd_list;
    public SD_Hero sd_hero;

    public void SetHero(SD_Hero hero)
    {
        sd_hero = hero;
        cmd_list.ClearBtns();
        // fixed_num is turned off before filling, so the list is not held to a preset button
        // count.
        cmd_list.fixed_num = false;
        List<SD_Cmd> sdbs = new List<SD_Cmd>();
        // Preset lists are appended in order skill, build, troop; a null or empty preset name is
        // skipped.
        if (!string.IsNullOrEmpty(hero.preset_skill))
        {
            SDBase<SD_Cmd_List>.dic[hero.preset_skill].PutSDInto(sdbs);
        }
        if (!string.IsNullOrEmpty(hero.preset_bd))
        {
            SDBase<SD_Cmd_List>.dic[hero.preset_bd].PutSDInto(sdbs);
        }
        if (!string.IsNullOrEmpty(hero.preset_troop))
        {
            SDBase<SD_Cmd_List>.dic[hero.preset_troop].PutSDInto(sdbs);
        }
        cmd_list.CreateList(sdbs, (btn) =>
        {
            btn.Event_Select = (sd_btn) =>
            {
                SingletonCMN<UI_Manager>.self.GetWindow<UI_POP_CMD_INFO>("pop_cmd_info").Show(sd_btn.data_sdcmd);
            };
        });
    }

    public void OnBtn_TechTree()
    {
        // Relies on sd_hero from the last SetHero call.
        SingletonCMN<UI_Manager>.self.OpenWindow("UI_TECH_TREE_" + sd_hero.name);
    }
}
