/*
 * Whenever any unit is created and flags itself as a core unit, creates the unit named by the
 * "wp_unit" key at its body center on the player side.
 */
using UnityEngine;

public class Effect_RELIC_CORE_UNIT_WP : Effect
{
    public string wp_unit;
    public override void OnStart()
    {
        base.OnStart();
        wp_unit = sd.main.GetAsString("wp_unit");
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_CREATE += OnUnitCreate; 
    }

    public override void OnEnd()
    {
        base.OnEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_CREATE -= OnUnitCreate;
    }

    void OnUnitCreate(STG_Unit unit)
    {
        base.OnUpdate();

        if (unit.is_core_unit)
        {
            STG.self.CreateUnitFromSD(wp_unit,unit.GetBodyCenter(),Fraction.PLAYER); 
        }

    }

}
