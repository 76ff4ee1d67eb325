/*
 * Spreads G_INFECTED creep at the target's grid cell: half the range (default 3) once at start,
 * then the full range on every Update.
 */
using UnityEngine;

public class Effect_UNIT_Creep : UnitEffect
{
    float range;
    public override void OnStart()
    {
        base.OnStart();
        range = sd.main.GetAsFloat("range", 3);
        STG.self.creep_manager.AddCreepValue("G_INFECTED", STG.toGrid(target.transform.position), range/2);
    }

    public override void Update(float delta)
    {
        base.Update(delta);
        STG.self.creep_manager.AddCreepValue("G_INFECTED", STG.toGrid(target.transform.position), range);
    }
}
