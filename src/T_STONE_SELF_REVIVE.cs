/*
 * On death, spawns the unit named by its corpse data at the same spot and fraction, and gives it
 * this unit's data as revive_unit.
 */
using UnityEngine;
using DG.Tweening;

public class T_STONE_SELF_REVIVE : STG_Unit
{
    string CORPSE;

    public override void InitData()
    {
        base.InitData();
        this.CORPSE = sd.main.GetAsString("corpse", "");
    }

    protected override void DoDie()
    {
        base.DoDie();
        var c = STG.self.CreateUnitFromSD(CORPSE, transform.position, fraction) as DV_REVIVE;
        c.revive_unit = sd;
    }
}
