/*
 * Tech list window. It lays out one reusable button per tech, each with the caller's click
 * handler. Techs above the owning hero's level are marked locked, and reachable techs not yet
 * obtained are marked unacquired. The hero overload builds a localized title and sorts the hero's
 * techs by unlock level before calling the general overload.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class UI_HERO_TECH_LIST : UI_WINDOW
{
    public Transform content;
    public TextMeshProUGUI txt_hero;

    public void Show(SD_Hero hero, Action<UI_TECH_BTN> cb_onClick = null)
    {
        string title = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "title_tech_list");
        title += string.Format(" ({0})", SingletonCMN<GlobalLocalization>.self.GetLocalizedString("HERO_NAME", hero.name));
        List<SD_Tech> techs = hero.GetTech();
        // Ascending by unlock_level, so the earliest unlocks come first.
        techs.Sort((lhs, rhs) => lhs.unlock_level - rhs.unlock_level);
        Show(title, techs, cb_onClick);
    }

    public void Show(string title, List<SD_Tech> techs, Action<UI_TECH_BTN> cb_onClick = null)
    {
        base.Show();
        txt_hero.text = title;
        // Children are hidden first, and only the first techs.Count are reused or added and
        // filled.
        UI_Tool_Libiary.HideChildren(content);
        GameObject ins = Resources.Load<GameObject>("TECH_BTN");
        for (int i = 0; i < techs.Count; i++)
        {
            UI_TECH_BTN btn = UI_Tool_Libiary.ReplaceOrAddItemToList<UI_TECH_BTN>(content, ins, i);
            btn.data = techs[i];
            // = replaces earlier handlers on reused buttons, so a click fires only the current callback.
            btn.EVNET_CLICK = cb_onClick;
            btn.Render();
            // Save data is looked up per tech by its own hero, so the general overload also works
            // for a mixed list.
            SaveData_Hero data_hero = SingletonCMN<GlobalObject>.self.AcquireData_Hero(techs[i].hero);
            // Locked takes precedence; a tech that is both too high and not obtained shows only as
            // locked.
            if (techs[i].unlock_level > data_hero.hero_level)
            {
                btn.SetAsLocked();
            }
            else if (!data_hero.obtained_techs.Contains(techs[i].name))
            {
                btn.SetAsUnAcquired();
            }
        }
    }
}
