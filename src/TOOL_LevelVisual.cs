/*
 * Adds two buttons: one activates the visual held in sdlv, and the other deactivates the current
 * visual.
 */
using UnityEngine;
using UnityEngine.UI;

public class TOOL_LevelVisual : ISLED_Tool
{

    public SD_Level_Visual sdlv;


    public override void OnSelect()
    {
        base.OnSelect();

        RefreashBottomBtn();
    }

    void RefreashBottomBtn()
    {
        MapEd.self.ui.AddBottonBtn("激活选中", () =>
        {
            MapEd.self.ActiveVisual(sdlv);
        });
        MapEd.self.ui.AddBottonBtn("关闭当前", () =>
        {
            MapEd.self.DeActiveCurVisual(true);
        });
    }

}
