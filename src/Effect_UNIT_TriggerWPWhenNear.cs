/*
 * Waits until the target unit is strictly closer than dis to tar_pos, both set from outside this
 * class. It then performs its SpeicalAttack at that point and removes itself.
 */
using UnityEngine;

public class Effect_UNIT_TriggerWPWhenNear : UnitEffect
{
    public Vector3 tar_pos;
    public float dis;
    public override void OnStart()
    {
        base.OnStart();
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        var pos = target.transform.position;
        if((pos-tar_pos).magnitude < dis)
        {
            Debug.Log("Effect_UNIT_TriggerWPWhenNear trigger");
            target.unit_ai.SpeicalAttack(tar_pos);
            host.RemoveEffect(this);
        }
    }
}
