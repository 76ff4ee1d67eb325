/*
 * A skill whose trigger does nothing beyond the base Skill trigger.
 */
using UnityEngine;

public class SK_CS_NBD_OPEN : Skill
{
    public override void Trigger(Vector3 wpos)
    {
        base.Trigger(wpos);
    }
}
