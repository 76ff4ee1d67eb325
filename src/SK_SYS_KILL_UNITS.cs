/*
 * Skill that kills every unit in the player's command list with Die(true). It iterates from the
 * end so that removals from that list during the loop do not skip units.
 */
using UnityEngine;

/// <summary>
/// 所有Unit死掉
/// </summary>
public class SK_SYS_KILL_UNITS : Skill
{

    public override void Trigger(Vector3 wpos)
    {
        base.Trigger(wpos);
        for (int i = STG.self.command.units.Count-1; i>=0; i--)
        {
            STG.self.command.units[i].Die(true);
        }
    }
}
