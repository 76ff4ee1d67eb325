/*
 * Behaves exactly like the instant action and adds nothing to its call.
 */
using UnityEngine;


public class WeaponActionINSTGUN : WeaponActionINSTANT
{
    public override void Call()
    {
        base.Call();
    }
}
