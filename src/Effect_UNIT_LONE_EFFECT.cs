/*
 * Adds "add" attack to the target only while its command has exactly one registered unit. This is
 * checked again every update; otherwise the bonus is 0.
 */
using UnityEngine;

public class Effect_UNIT_LONE_EFFECT : UnitEffect
{
    SuperMod<float> mod;
    float each_add;
    public override void OnStart()
    {
        base.OnStart();
        each_add = sd.main.GetAsFloat("add", 0);
        mod = target.unit_data.atk.CreateMod(ModAction.ADD, 0, mods);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        mod.mod_value = target.cmd.reg_units.Count == 1 ? each_add : 0;
        mod.cv.dirty = true;
    }
}
