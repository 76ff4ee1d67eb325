/*
 * Caps each hit on the target at hat by clamping the ref damage before it is applied. With a hat
 * of 50, an 80 hit becomes 50.
 */
using UnityEngine;

public class Effect_UNIT_Damage_Hat : UnitEffect
{
    float hat;
    public override void OnStart()
    {
        base.OnStart();
        hat = sd.main.GetAsFloat("hat");
        target.EVENT_HURT_BEFORE += OnHurt;
    }

    public void OnHurt(ref STG_Unit arg0, ref STG_Unit vitim, ref float damage)
    {
        if(damage > hat)
        {
            damage = hat;
        }
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_HURT_BEFORE -= OnHurt;
    }
}
