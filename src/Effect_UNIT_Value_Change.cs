/*
 * Applies the config's values to a living target's unit data and keeps the returned mod in this
 * effect's list.
 */
using UnityEngine;

//调整unit的数值
public class Effect_UNIT_Value_Change : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();

        if(target != null && target.dead == false)
        {
            SuperMod super_mod = target.unit_data.AppleValueWithPO(sd.main);
            if(super_mod != null)
            {
                mods.Add(super_mod);
            }
        }
    }
}
