/*
 * Shows one hero-menu window at a time and caches one window per key, so each window is fetched
 * from UI_Manager only once. OpenMenu builds the key "HERO_MENU", adds the menu data's ui name
 * when one is set, then moves the window under this object, shows it and renders the menu.
 * Refresh, DeSelectButton and GetBtn all act on that current window, and they do nothing or return
 * null when no window is open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroMenuManager : MonoBehaviour
{
    public UI_HeroMenuBase cur_active_menu;
    Dictionary<string, UI_HeroMenuBase> dic_menu = new Dictionary<string, UI_HeroMenuBase>();

    public void Refresh(HeroMenu menu)
    {
        cur_active_menu?.Render(menu);
    }

    public void OpenMenu(HeroMenu menu)
    {
        string key = "HERO_MENU";
        if (menu.sd.ui!=null&&!string.IsNullOrEmpty(menu.sd.ui.name))
        {
            // For example, a ui name "X" gives the key "HERO_MENU_X".
            key += "_" + menu.sd.ui.name;
        }
        if (!dic_menu.ContainsKey(key))
        {
            dic_menu.Add(key, SingletonCMN<UI_Manager>.self.GetWindow<UI_HeroMenuBase>(key));
        }
        cur_active_menu = dic_menu[key];
        cur_active_menu.transform.SetParent(transform);
        cur_active_menu.Show();
        cur_active_menu.Render(menu);
    }
    public void CloseCurMenu()
    {
        cur_active_menu?.Hide();
        cur_active_menu = null;
    }

    public void DeSelectButton()
    {
        cur_active_menu?.DeSelectBtn();
    }

    public CMN_BTN GetBtn(HeroMenuItem item)
    {
        if (cur_active_menu == null)
        {
            return null;
        }
        if (!cur_active_menu.dic_btn.ContainsKey(item))
        {
            return null;
        }
        return cur_active_menu.dic_btn[item];
    }
}
