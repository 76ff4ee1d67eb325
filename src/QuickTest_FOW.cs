/*
 * Sets STG_Debug.use_fow from this script's object value, defaulting to false.
 */
using UnityEngine;

public class QuickTest_FOW : QuickTestScript
{
    public override void OnStart()
    {
        base.OnStart();
        STG_Debug.use_fow = po.ObjValueAsBool(false);
    }

}
