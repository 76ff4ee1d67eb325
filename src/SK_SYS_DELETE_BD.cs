/*
 * Skill that removes the unit on the grid tile under the point by calling Die(true) on it. It
 * skips tiles missing from the map dictionary, tiles with no unit, monster-fraction units and
 * units marked important.
 */
using UnityEngine;

public class SK_SYS_DELETE_BD : Skill
{

    public override void Trigger(Vector3 wpos)
    {
        base.Trigger(wpos);

        Inctor2 gp = STG.toGrid(wpos);
        if (STG.self.map_manager.dic_tiles.ContainsKey(gp))
        { 
            if(STG.self.map_manager.dic_tiles[gp].bd == null)
            {
                return;
            }

            STG_Unit unit = STG.self.map_manager.dic_tiles[gp].bd;

            if(unit.fraction == Fraction.MONSTER)
            {
                return;
            }

            if (unit.important)
            {
                return;
            }

            STG.self.map_manager.dic_tiles[gp].bd.Die(true);
        }
    }
}
