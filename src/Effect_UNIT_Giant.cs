/*
 * Scales the target's model by the configured factor while the effect lasts. On end, it restores
 * the scale from the unit definition's model_scale rather than from a saved value.
 */
using UnityEngine;

[xc.ExportCSLua]
public class Effect_UNIT_Giant : UnitEffect
{
    private float scale;
    public override void OnStart()
    {
        base.OnStart();
        scale = sd.main.GetAsFloat("scale");
        target.ani.AdjustScale(scale);
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.ani.AdjustScale(target.sd.model_scale);
    }
}
