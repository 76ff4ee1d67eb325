/*
 * Trap unit whose targetable flag is forced false at initialization.
 */
using UnityEngine;

public class B_TRAP:STG_Unit
{
    public override void InitData()
    {
        base.InitData();
        unit_data.targetable.CreateMod(ModAction.SET,false,null);
    }
}
