/*
 * Adds one point each to the unit's defense and evade while the effect lasts.
 */
using UnityEngine;

public class Effect_Fortify : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        target.unit_data.def.CreateMod(ModAction.ADD, 1, mods);
        target.unit_data.evade.CreateMod(ModAction.ADD, 1, mods);
    }
}
