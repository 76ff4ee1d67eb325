/*
 * Resolves a hit at once. It optionally plays a visual effect at a random point on the target's
 * body, or at tar_pos when there is no target. It then hands control to the next action of the
 * attacker's reloader.
 */
using UnityEngine;

public class WeaponActionINSTANT : WeaponAction
{
    private bool self_pos;
    private string vfx;

    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        vfx = parseObj.GetAsString("vfx", "");
        self_pos = parseObj.GetAsBool("self_pos", false);
    }

    public override void Call()
    {
        // self_pos moves the action onto its origin and drops the unit target, so the effect plays
        // at from_pos.
        if (self_pos)
        {
            this.tar_pos = this.from_pos;
            target = null;
        }
        if (vfx != null && vfx != "")
        {
            Vector3 p = tar_pos;
            if (target != null)
            {
                p = target.GetRandomInsideBody();
            }
            VEffect.CreateAtPos(vfx, p, null, true, 0f);
        }

        this.attacker.unit_ai.reloader.sd.Next(this, attacker, target, from_pos, tar_pos, base_damage);
    }
}
