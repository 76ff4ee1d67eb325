/*
 * When the target dies, spawns a pickable of type BOTH at its body center, big or not according to
 * the big flag. OnEnd unsubscribes the die handler.
 */
using UnityEngine;

public class Effect_UNIT_DROP_PICKABLE : UnitEffect
{
    public bool is_big;
    public override void OnStart()
    {
        base.OnStart();
        is_big = sd.main.GetAsBool("big", false);
        target.EVENT_Die += OnUnitDie;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_Die -= OnUnitDie;
    }

    public void OnUnitDie(STG_Unit u)
    {
        Pickable.GenPickable(target.GetBodyCenter(), is_big, Pickable.PickableType.BOTH);
    }
}
