/*
 * Sets STG_Debug.mode_god from this script's object value, defaulting to true.
 */
using UnityEngine;

public class QuickTest_GODMODE : QuickTestScript
{
    public override void OnStart()
    {
        base.OnStart();
        STG_Debug.mode_god = po.ObjValueAsBool(true);
    }
}
