/*
 * Doubles the layer count of every effect on the target whose time type is LAYER or LAYER_PASS;
 * effects with other time types are left as they are.
 */
using UnityEngine;

/// <summary>
/// 用于超压过载
/// 让敌人进入两层过载,DOT双倍,仅可与持续时间为2档的eff_category组合
/// </summary>
public class WeaponActionDEEPEN_EFFECT:WeaponAction
{
    public override void Call()
    {
        foreach ( Effect effect in target.effect_host.effects ) 
        {
            if(effect.sd.time_type== EffectTimeType.LAYER_PASS || effect.sd.time_type == EffectTimeType.LAYER)
            {
                effect.layer *= 2;
            }
        }
    }
}
