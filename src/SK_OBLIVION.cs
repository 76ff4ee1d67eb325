/*
 * Kills about half of all units at random, sparing important ones, together with the player base.
 */
using System.Collections.Generic;
using UnityEngine;

public class SK_OBLIVION : Skill
{
    public override void Trigger(Vector3 wpos)
    {
        base.Trigger(wpos);

        var units = new List<STG_Unit>();

        foreach (var unit in STG.self.unit_manager.all.Keys)
        {
            // Range(0,1) <= 0.5 spares a unit, so each non-important unit dies with roughly a 50%
            // chance.
            if (unit.important || Random.Range(0f, 1f) <= 0.5f)
            {
                continue;
            }

            units.Add(unit);
        }

        foreach (var unit in units)
        {
            unit.Die(true);
        }

        // The player base is always killed too.
        STG.level_data.player_base.Die(true);
    }
}
