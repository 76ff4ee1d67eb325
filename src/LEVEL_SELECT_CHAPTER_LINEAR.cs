/*
 * Linear chapter layout. Init puts one icon per level on the level_poses set in the editor,
 * stopping at whichever list is shorter, and keeps the icons of the last completed level and the
 * current level. For the BARREN chapter, NORMAL levels clicked after two or more completions show
 * a purchase prompt when the game is not purchased. Every other click uses the base handling.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LEVEL_SELECT_CHAPTER_LINEAR : LEVEL_SELECT_CHAPTER
{     
    public List<Transform> level_poses;

    UI_CP_LevelIcon last_levelIcon;
    UI_CP_LevelIcon cur_levelIcon;

    public override void Init()
    {
        base.Init();

        last_levelIcon = null;
        cur_levelIcon = null;
        int lastLevel = 0;
        for (int i=0;i<level_poses.Count;++i)
        {
            Transform pos = level_poses[i];
            // ind always equals i, since lastLevel goes up once for each icon created and the
            // break comes before that.
            int ind = lastLevel;
            if (i >= logic.levels.Count) break;
            UI_CP_LevelIcon icon = this.CreateIcon(logic.levels[i]);
            ++lastLevel;            
            icon.transform.position = pos.position;
            // With level_completed = 3, icon 2 becomes last_levelIcon and icon 3 becomes
            // cur_levelIcon; with 0, only cur_levelIcon is set.
            if (logic.level_completed - 1 == ind) last_levelIcon = icon;
            else if (logic.level_completed == ind) cur_levelIcon = icon;
        }
    }

    public override void OnLevelComplete()
    {
        DoPathAni();
    }


    private void DoPathAni()
    {
        if (last_levelIcon != null)
        {
            
        }
    }
    

    public override void OnLevelBtnClick(LevelData ld)
    {
        // The popup's button opens the full-edition purchase window, and returning here skips the
        // normal level info panel.
        if (ld.state == LevelDataState.NORMAL && !SingletonCMN<GlobalObject>.self.main.game_purchased && logic.sd_chapter.name == "BARREN" && logic.level_completed >= 2)
        {            
            SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_req_purchase_game"), false);
            SingletonCMN<UI_Manager>.self.popup_general.SetButton1(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "btn_buy_formal"), () =>
            {
                SingletonCMN<UI_Manager>.self.pop_buy_formal_edition.Show(TAManager.PURCHASE_SCENE.CP1);
            });            
            return;
        }

        base.OnLevelBtnClick(ld);
    }

}
