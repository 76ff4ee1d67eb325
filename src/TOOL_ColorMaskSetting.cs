/*
 * Adds buttons that set the map accuracy through a text input and switch the active color layer
 * through a drop-down. The drop-down is filled from a static table of layer labels.
 */
using System.Collections.Generic;
using UnityEngine;


public class TOOL_ColorMaskSetting : ISLED_Tool
{
    /// <summary>
    /// Maps each label shown in the drop-down to the integer that is cast to TexType when that
    /// label is chosen.
    /// </summary>
    static Dictionary<string, int> dic_layer;
    static TOOL_ColorMaskSetting()
    {
        dic_layer = new Dictionary<string, int>();
        dic_layer.Add("地面", 2);
        dic_layer.Add("山脉", 3);
        dic_layer.Add("深渊", 1);
    }
    public override void OnSelect()
    {
        base.OnSelect();
        RefreashBottomBtn();
    }

    void RefreashBottomBtn()
    {
        MapEd.self.ui.AddBottonBtn("设置精细度", () =>
        {
            UI_Manager.self.GetWindow<UI_MapEd_POP_Input>("MapEd_pop_input", false).Show(MapEd.self.GetAccuracy().ToString(), (input) =>
            {
                int value = 1;
                // Input that isn't an integer is ignored, and the accuracy stays as it was.
                if(!int.TryParse(input, out value))
                {
                    return;
                }
                MapEd.self.SetAccuracy(value, false);
            });
        });
        MapEd.self.ui.AddBottonBtn("更换层", () =>
        {
            UI_Manager.self.GetWindow<UI_MapEd_POP_DropDown>("MapEd_pop_dropdown", false).Show(dic_layer, (value) =>
            {
                MapEd.self.SwitchColorLayer((TexType)value);
            });
        });
    }
}
