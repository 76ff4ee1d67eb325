/*
 * Recalls all of the command's units to the player base, scattered just below it, and centres the
 * camera there.
 */
using UnityEngine;

public class SK_TELEPORT_HOME : SK_TELEPORT_BASE
{
    public override void Trigger(Vector3 wpos)
    {
        base.Trigger(wpos);

        Teleport(wpos);
    }

    public override void Teleport(Vector2 wpos)
    {
        base.Teleport(wpos);

        // The triggered position is discarded here; listeners to the base event have already
        // received it.
        wpos = STG.self.player_base_pos;

        DoTeleport(wpos);

        STG.self.cam.LookAt(wpos);
    }

    public void DoTeleport(Vector2 wpos)
    {
        var units = STG.self.command.units;

        var num = (float)units.Count;
        var range = num / 15f;
        foreach (var fighter in units)
        {
            VEffect.CreateAtPos("H_CHRNO_FIGHTER_TP_EFFECT", fighter.transform.position);

            // Places each unit 2 units below the base, within a radius of unit count / 15.
            var new_pos = wpos + UnityEngine.Random.insideUnitCircle * range + Vector2.down * 2;
            // Units without movement are snapped exactly onto the base and skip the AI reset.
            if (fighter.move == null)
            {
                fighter.transform.position = wpos;
                continue;
            }
            fighter.move.WarpTo(new_pos);
            if (fighter.unit_ai != null)
            {
                fighter.unit_ai.battle_target = null;
                fighter.unit_ai.guard_pos = new_pos;

                fighter.unit_ai.Interupt();
            }
        }

        VEffect.CreateAtPos("H_CHRNO_FIGHTER_TP_AREA", wpos);

        STG.self.command.FormationInitPos(wpos);
    }
}
