/*
 * Sets the debug quick-build flag from the script's value, which defaults to on.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class QuickTest_QUICK_BUILD : QuickTestScript
{
    public override void OnStart()
    {
        base.OnStart();
        STG_Debug.use_quick_build = po.ObjValueAsBool(true);
    }
}
