/*
 * Adds the heal_layer value from the effect data to the unit's heal stat.
 */
using UnityEngine;

public class Effect_UNIT_SELF_HEAL : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();

        int heal_layer = sd.main.GetAsInt("heal_layer");
        target.unit_data.heal.CreateMod(ModAction.ADD, heal_layer, mods);
    }

}
