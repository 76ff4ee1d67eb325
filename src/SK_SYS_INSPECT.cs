/*
 * Skill that looks for a collider within radius 2 of the point and notes whether it has an
 * STG_Unit component.
 */
using UnityEngine;

public class SK_SYS_INSPECT : Skill
{

    public override void Trigger(Vector3 wpos)
    {
        base.Trigger(wpos);

        Collider2D col = Physics2D.OverlapCircle(wpos, 2f);
        bool check_valid = false;

        if (col != null)
        {
            if (col.GetComponent<STG_Unit>())
            { check_valid = true;}
        }
    }
}
