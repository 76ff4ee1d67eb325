/*
 * Stations the target with argument 0; a null target is ignored.
 */
using UnityEngine;
using UnityEngine.Video;

public class WeaponActionSTATION : WeaponAction
{
    public override void Call()
    {
        base.Call();
        target?.SetAsStationed(0);
    }
}
