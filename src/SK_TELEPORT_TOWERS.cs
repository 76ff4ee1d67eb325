/*
 * Relocates the buildings registered to the command named by tower_cmd onto free buildable slots
 * near the target grid cell. It can fire a weapon at each moved tower and cap how many move.
 */
using UnityEngine;

public class SK_TELEPORT_TOWERS : SK_TELEPORT_BASE
{
    /// <summary>
    /// Read in OnLevelStart, so that must run before any teleport.
    /// </summary>
    string tower_cmd;

    public override void OnLevelStart()
    {
        base.OnLevelStart();
        tower_cmd = sd_skill.main.GetAsString("tower_cmd");

    }

    public override void Trigger(Vector3 wpos)
    {
        base.Trigger(wpos);

        Teleport(wpos);
    }

    public override void Teleport(Vector2 wpos)
    {
        base.Teleport(wpos);

        DoTeleport(wpos);
    }

    public void DoTeleport(Vector2 wpos)
    {
        EqCmd eq_mother;
        if (!STG.self.dic_cmd.TryGetValue(tower_cmd, out eq_mother))
        {
            return;
        }

        var grid = STG.toGrid(wpos);

        var size = eq_mother.unit_main.sd.bd_size;

        // -1 or any non-positive value means no limit; with num 2, the loop stops after two towers
        // move.
        var num_move_max = sd_skill.main.GetAsInt("num", -1);

        var num_move = 0;

        foreach (var unit in eq_mother.reg_units)
        {
            // The search uses the command main unit's footprint size. A tower with no free slot
            // stays where it is and does not count toward the limit.
            var g = ConstData.GetNearbyBuildableSlot(size, grid);

            if(g!=null)
            {
                var new_grid = g.Value;

                VEffect.CreateAtPos("S_LASER_TELE_TELEPORT_EFFECT", STG.toWP(new_grid));
                // UnRegBD runs while bd_pos still holds the old slot, and RegBD runs after it
                // holds the new one.
                STG.self.unit_manager.UnRegBD(unit);
                unit.transform.position = STG.toWP(new_grid);
                unit.bd_pos = new_grid;
                STG.self.unit_manager.RegBD(unit);

                if (unit.unit_ai != null)
                {
                    unit.unit_ai.battle_target = null;
                }

                if (SDBase<SD_Weapon>.Has(sd_skill.weapon))
                {
                    SDBase<SD_Weapon>.dic[sd_skill.weapon].TriggerAt(unit, unit.transform.position);
                }

                if (num_move_max > 0)
                {
                    num_move++;

                    if (num_move >= num_move_max)
                    {
                        break;
                    }
                }

            }
        }

        VEffect.CreateAtPos("S_LASER_TELE_TELEPORT_AREA", wpos);

        STG.self.command.FormationInitPos(wpos);
    }
}
