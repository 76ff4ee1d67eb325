/*
 * Spawns num units when the host unit dies, using the spawn settings read by the base class. The
 * handler detaches itself, so it fires only once.
 */
using UnityEngine;

public class Effect_GEN_UNIT_ON_DIE : Effect_UNIT_Smn_Unit_Base
{
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_Die += OnDie;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_Die -= OnDie;
    }

    protected virtual void OnDie(STG_Unit unit)
    {
        //只触发一次
        target.EVENT_Die -= OnDie;

        // Hosts that were themselves spawned produce nothing. Player hosts produce nothing when
        // troops are full.
        if (this.target.spawned) return;

        if (target.fraction == Fraction.PLAYER)
        {
            if (STG.self.unit_manager.IsPlayerTroopsFull())
            {
                return;
            }
        }


        if (fraction == Fraction.NONE) fraction = target.fraction;

        for (int i = 0; i < num; i++)
        {
            CreateUnit();
        }

    }

}
