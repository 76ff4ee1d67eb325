/*
 * When a non-player unit with no positive max_life_time dies, there is a chance, set by
 * probability, that an ammo icon flies from its position. On arrival the icon adds 5 ammo, capped
 * at ammo_max. OnStart attaches the handler and OnEnd detaches it.
 */
using System;
using UnityEngine;

/// <summary>
/// 敌人歼灭时有35%的概率，掉落5弹药
/// </summary>
public class Effect_CMD_Ammo_Recover : CmdEffect
{
    float probability;
    public override void OnStart()
    {
        base.OnStart();
        probability = sd.main.GetAsFloat("probability");

        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_DIED += OnUnitDie;
    }

    public override void OnEnd()
    {
        base.OnEnd();

        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_DIED -= OnUnitDie;
    }


    public void OnUnitDie(STG_Unit dead)
    {
        if (dead.fraction == Fraction.PLAYER)
            return;
        if (dead.max_life_time > 0)
            return;

        // A probability of 0.35 lets about 35% of qualifying deaths through.
        if (UnityEngine.Random.value > probability)
            return;

        Item fly_it = new Item(Item.ResType.AMMO);

        STG.self.ui.fly_icon.DoFlyIcon(fly_it, dead.transform.position, delegate
        {
            // This runs in the fly-icon callback, so the ammo arrives when the icon lands, not at
            // the moment of death.
            STG.self.ammo += 5;
            if (STG.self.ammo > STG.self.ammo_max.value)
            {
                STG.self.ammo = STG.self.ammo_max.value;
            }
        });
    }
}
