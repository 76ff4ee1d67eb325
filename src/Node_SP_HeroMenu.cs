/*
 * A node that spawns a core unit and opens a hero menu while a hero is within 3 units of it.
 * OnPrepare builds the unit and the menu and connects the detector's in and out events to OpenMenu
 * and CloseMenu. OnUpdate ticks the detector until CloseDetector closes the menu and drops the
 * detector.
 */
using UnityEngine;
using static CLEF;
using static ConstData;

public class Node_SP_HeroMenu : Node_SP, INode_HeroMenu
{
    public HeroMenuDetector hero_menu_detector;
    float detect_range = 3f;
    string detect_vfx = "HINT_RANGE";
    public HeroMenu menu;
    public override void OnPrepare()
    {
        base.OnPrepare();
        BuildCoreUnit();
        menu = new HeroMenu(this);
        deco_bd_num = 0;
        hero_menu_detector = new HeroMenuDetector(STG.toWP(pos), detect_range, detect_vfx);
        hero_menu_detector.EVENT_HERO_IN += OpenMenu;
        hero_menu_detector.EVENT_HERO_OUT += CloseMenu;
    }


    protected virtual void BuildCoreUnit()
    {
        string cu = sd_node.unit;
        if (!string.IsNullOrEmpty(cu))
        {
            // Without a fraction entry the unit is created in Fraction.NONE. An empty unit name
            // leaves core_unit unset.
            Fraction f = sd_node.main.GetAsEnum<Fraction>("fraction", Fraction.NONE);
            core_unit = STG_Unit.CreateUnit(SDB_UNIT.dic[cu], f, STG.toWP(pos));
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        hero_menu_detector?.Update();
    }

    public virtual void OpenMenu()
    {
        STG.self.ui.OpenHeroMenu(menu);
    }

    public virtual void CloseMenu()
    {
        STG.self.ui.CloseHeroMenu();
    }

    public void CloseDetector()
    {
        CloseMenu();
        hero_menu_detector?.Release();
        hero_menu_detector = null;
    }

    
}
