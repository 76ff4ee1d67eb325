/*
 * Triggering doubles the current metal stock; for example, 150 becomes 300.
 */
using UnityEngine;

public class SK_CS_RES_DOUBLE : Skill
{
    public override void Trigger(Vector3 wpos)
    {
        base.Trigger(wpos);

        STG.self.metal *= 2f;

    }
}
