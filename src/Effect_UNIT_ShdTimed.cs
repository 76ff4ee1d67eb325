/*
 * Grants a flat shield of 5 max shield for a configured time. Layered time types multiply the
 * shield by the layer count. On each layer change, the mods are cleared and rebuilt.
 */
using UnityEngine;

/*
	effect "UNIT_ShdTimed"
		time 1
	end


	time_type sum, layer
 */
public class Effect_UNIT_ShdTimed : UnitEffect {
    float shield;

    public override void OnStart()
    {
        base.OnStart();

        shield = 5;
        // The duration comes from the time key.
        time_left = sd.main.GetAsFloat("time");
        AddMods();

    }
    void AddMods()
    {
        if (target == null || target.dead) return;

        if (sd.time_type == EffectTimeType.LAYER || sd.time_type == EffectTimeType.LAYER_PASS)
        {
            // A layer count of 3 gives +15 max shield.
            target.unit_data.max_shd.CreateMod(ModAction.ADD, shield * layer, mods);
        }

        else
        {
            target.unit_data.max_shd.CreateMod(ModAction.ADD, shield, mods);
        }
    }

    public override void OnLayerChange()
    {
        base.OnLayerChange();

        // Clearing first keeps earlier layer mods from stacking onto the new one.
        ClearMODS();
        AddMods();
    }
}
