/*
 * Pause window with tabbed pages. Each Show rebuilds the tab group. Inside a stage it pauses the
 * stage under the key "pause_menu" and offers the menu, tech and minimap tabs; outside a stage it
 * offers menu, tech and skill-item tabs. The page indices are therefore 0 for menu, 1 for tech and
 * 2 for either the minimap or the items. Hide releases the stage pause under the same key.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class UI_CP_POP_PAUSE : UI_WINDOW
{
    public UI_TabGroup          tab_group;

    [Header("BTNS")]
    public UI_TAB_BTN           btn_menu;
    public UI_TAB_BTN           btn_tech;
    public UI_TAB_BTN           btn_minimap;
    public UI_TAB_BTN           btn_skillitem;


    [Header("PAGES")]
    public UI_WINDOW            page_menu;
    public UI_WINDOW            page_tech;
    public UI_WINDOW            page_minimap;
    public UI_WINDOW            page_skillitem;



    /// <summary>
    /// Every page starts hidden, so only the page the tab group selects becomes visible.
    /// </summary>
    void Awake()
    {
        page_menu.gameObject.SetActive(false);
        page_tech.gameObject.SetActive(false);
        page_minimap.gameObject.SetActive(false);
        page_skillitem.gameObject.SetActive(false);
    }

    public override void Show(bool sfx = true)
    {
        base.Show(sfx);

        // Clearing first keeps repeated Show calls from adding duplicate tabs and pages.
        tab_group.tab_btns.Clear();
        tab_group.pages.Clear();

        if( STG.self != null )
        {
            STG.self.Pause("pause_menu");

            btn_minimap.gameObject.SetActive( true );
            btn_skillitem.gameObject.SetActive( false );

            tab_group.AddPage( btn_menu, page_menu );
            tab_group.AddPage( btn_tech, page_tech );
            tab_group.AddPage( btn_minimap, page_minimap );

            tab_group.SetPage( 0, false );

        }
        else
        {
            btn_minimap.gameObject.SetActive( false );
            btn_skillitem.gameObject.SetActive( true );

            tab_group.AddPage( btn_menu, page_menu );
            tab_group.AddPage( btn_tech, page_tech );
            tab_group.AddPage( btn_skillitem, page_skillitem );

            tab_group.SetPage( 0, false );
        }
    }

    public void SetPage_Item()
    {
        // Index 2 is the skill-item page only outside a stage; inside a stage the same index
        // selects the minimap.
        tab_group.SetPage( 2, false );
    }

    public void SetPage_Tech()
    {
        tab_group.SetPage( 1, false );
    }


    public override void Hide(bool sfx = true)
    {
        base.Hide(sfx);

        // The key must match the one passed to Pause in Show, or the stage stays paused.
        if (STG.self != null)
            STG.self.UnPause("pause_menu");
    }

    public void OnBtn_Debug()
    {
        SingletonCMN<UI_Manager>.self.popup_debug.Show();
    }
}
