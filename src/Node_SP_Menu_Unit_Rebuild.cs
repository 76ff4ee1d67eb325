/*
 * Rebuilds the core unit each time it dies and moves the death handler from the dead unit onto the
 * new one.
 */
using UnityEngine;
using static CLEF;
using static ConstData;

public class Node_SP_Menu_Unit_Rebuild : Node_SP_HeroMenu
{

    public override void OnPrepare()
    {
        base.OnPrepare();
        core_unit.EVENT_Die += OnCoreUnitDie;
    }

    void OnCoreUnitDie(STG_Unit u)
    {
        u.EVENT_Die -= OnCoreUnitDie;
        BuildCoreUnit();
        core_unit.EVENT_Die += OnCoreUnitDie;
    }
}
