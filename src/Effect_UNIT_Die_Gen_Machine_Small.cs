/*
 * A die-spawn effect that picks each spawned unit at random, with equal weight, from three small
 * machine types before handing creation to the base class.
 */
using UnityEngine;

public class Effect_UNIT_Die_Gen_Machine_Small : Effect_GEN_UNIT_ON_DIE
{
    WeightedList<string> wl = new WeightedList<string>();

    public override void OnStart()
    {
        base.OnStart();
        wl.Add("T_MAC_SHOCK_SMALL", 1);
        wl.Add("T_MAC_ROCKET_SMALL", 1);
        wl.Add("T_MAC_PIERCE_SMALL", 1);
    }

    protected override STG_Unit CreateUnit()
    {
        sd_name = wl.Get();
        return base.CreateUnit();
    }
}
