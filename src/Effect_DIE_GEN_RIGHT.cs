/*
 * Listens to the target unit's die event while active and stops listening when the effect ends.
 */
using UnityEngine;

public class Effect_DIE_GEN_RIGHT : UnitEffect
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
    private void OnDie(STG_Unit unit)
    {

    }
}
