/*
 * Every newly created unit of the chosen fraction starts with a random share of its max hp
 * missing, from 0 up to max_rate. The fraction string "PLAYER" or "MONSTER" picks the side.
 * Subscribed in OnStart and removed in OnEnd.
 */
using UnityEngine;

/// <summary>
/// 出生带钝化
/// </summary>
public class Effect_PS_RADIOACTIVITY : CmdEffect
{
    float max_rate;
    string fraction_str;
    Fraction fraction;

    public override void OnStart()
    {
        base.OnStart();

        max_rate = sd.main.GetAsFloat("max_rate");
        fraction_str = sd.main.GetAsString("fraction");
        // Any other string leaves fraction at its enum default.
        switch (fraction_str)
        {
            case "PLAYER":
                fraction = Fraction.PLAYER;
                break;
            case "MONSTER":
                fraction = Fraction.MONSTER;
                break;
        }

		SingletonCMN<GlobalEvent>.self.EVENT_UNIT_CREATE += OnUnitCreate;
	}

    public override void OnEnd()
    {
        base.OnEnd();
		SingletonCMN<GlobalEvent>.self.EVENT_UNIT_CREATE -= OnUnitCreate;
	}

    public void OnUnitCreate(STG_Unit unit)
    {
        if (unit.fraction == fraction)
        {
            // With max_hp 100, Random.value 0.5 and max_rate 0.4, reduced_hp becomes 20.
            unit.reduced_hp = unit.unit_data.max_hp.value * Random.value * max_rate;
		}
    }
}
