/*
 * Sets the debug skip-intro flag from the script's value, which defaults to on.
 */
using UnityEngine;

public class QuickTest_SKIP_INTRO : QuickTestScript
{
    public override void OnStart()
    {
        base.OnStart();
        STG_Debug.skip_intro = po.ObjValueAsBool(true);
    }
}
