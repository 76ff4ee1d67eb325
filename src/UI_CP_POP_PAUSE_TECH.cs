/*
 * Shows the hero's techs as a grid of tech buttons. Outside a stage the list comes from the
 * campaign menu's script, inside a stage from the stage's campaign script. Existing children are
 * hidden first, then buttons from the TECH_BTN resource prefab are reused or added by index.
 * Filled slots open the tech info popup when clicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_CP_POP_PAUSE_TECH : UI_WINDOW
{
    public Transform     con_tech_btn;

    public override void Show(bool sfx = true)
    {
        base.Show(sfx);

        UI_Tool_Libiary.HideChildren( con_tech_btn );

        var tech_btn_prefab = Resources.Load<GameObject>("TECH_BTN");

        List<HeroTech> eq_techs;

        if( STG.self == null ) 
            eq_techs = CPMENU.cpscript.hero_techs;
        else
            eq_techs = STG.level_data.cpscript.hero_techs;

        // There are always at least 13 slots, plus more if the hero owns more techs. For example,
        // 5 techs give 13 buttons with the last 8 empty, and 15 techs give 15 buttons.
        for( int i = 0; i < 13 || i < eq_techs.Count; i++ )
        {
            UI_TECH_BTN _tech_btn = UI_Tool_Libiary.ReplaceOrAddItemToList<UI_TECH_BTN>(con_tech_btn, tech_btn_prefab, i);
            if( i < eq_techs.Count )
            {
                _tech_btn.SetData( eq_techs[i].sd );
                _tech_btn.Render();
                _tech_btn.EVNET_CLICK = UI_TECH_BTN.ShowInfo;
            }
            else
            {
                // Null data makes Render draw only the blank background, and no click handler is
                // assigned.
                _tech_btn.SetData( null );
                _tech_btn.Render();
            }
        }
    }

}
