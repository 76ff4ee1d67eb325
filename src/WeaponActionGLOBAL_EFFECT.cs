/*
 * Adds a named effect to the level-wide effect host instead of to a unit. A nonzero layer uses the
 * layered add, which ignores time. A layer of zero uses the timed add, taking the parsed time or,
 * when it is -2, the weapon's effect_time.
 */
using UnityEngine;
using UnityEngine.Video;

public class WeaponActionGLOBAL_EFFECT : WeaponAction
{
	string effectName;
	float time;
	int layer;
	string layer_value_name;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        effectName = parseObj.ObjValueAsString();
        time = parseObj.GetAsFloat("time", -2);
		layer_value_name = parseObj.GetAsString("value","");
        layer = parseObj.GetAsInt("layer");
    }
    public override void Call()
    {
		SD_Effect ef = null;
		// An unknown effect name is logged and nothing is added.
		if(SDBase<SD_Effect>.dic.ContainsKey(effectName))
        ef = SDBase<SD_Effect>.dic[effectName];
        else
        {
			Debug.LogError("WEAPON FAILED TO GET Effect:"+effectName);
            return;
        }
        if (time == -2)
        {
            if (wp_data != null)//"WEAPON_DATA", old reference with sd
                time = wp_data.effect_time.value;
        }
       
		// A named weapon value overrides the parsed layer.
		if (layer_value_name != "" && wp_data.HasValue(layer_value_name))
			layer = (int)wp_data.Get<float>(layer_value_name).value;

		if (layer != 0) {
			STG.level_data.cpscript.effect_host.AddEffect_Layer (ef, layer, false);

		} else {
			STG.level_data.cpscript.effect_host.AddEffect (ef, time);
		}
    }
}
