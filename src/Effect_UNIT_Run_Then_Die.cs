/*
 * Orders the target to move to a point exactly range away in a random direction. Once the target
 * is within 0.1 of that point, it kills the target and marks the effect for removal.
 */
using System;
using UnityEngine;

[xc.ExportCSLua]
public class Effect_UNIT_Run_Then_Die : UnitEffect
{
    Vector2 target_pos;
    private float range;
    public override void OnStart()
    {
        base.OnStart();
        range = sd.main.GetAsFloat("range");
        target_pos = (Vector2)target.transform.position + UnityEngine.Random.insideUnitCircle.normalized * range;
        target.unit_ai.OnCmdMove(target_pos, false);
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        if(Vector2.Distance(target.transform.position, target_pos)<0.1f)
        {
            target.Die(true);
            this.tobedel = true;
        }
    }
}
