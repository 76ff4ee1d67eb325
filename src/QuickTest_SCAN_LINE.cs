/*
 * Shows or hides the stage UI scan line from the script's value, hidden by default.
 */
using UnityEngine;

public class QuickTest_SCAN_LINE : QuickTestScript
{
    public override void OnStart()
    {
        base.OnStart();
        STG.self.ui.scan_line.gameObject.SetActive(po.ObjValueAsBool(false));
    }
}
