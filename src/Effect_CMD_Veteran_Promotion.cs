/*
 * On each veteran level-up, the unit gets back heal_rate of its max hp by lowering reduced_hp,
 * never below zero. Subscribed in OnStart and removed in OnEnd.
 */
using UnityEngine;

/// <summary>
/// 升级时会恢复15%的生命值
/// </summary>
public class Effect_CMD_Veteran_Promotion : CmdEffect
{
    public float heal_rate;


    public override void OnStart()
    {
        base.OnStart();
        heal_rate = sd.main.GetAsFloat("heal_rate");

		SingletonCMN<GlobalEvent>.self.EVENT_VETERAN_LV_UP += OnVeteranLvUp;
    }

    public override void OnEnd()
    {
        base.OnEnd();
		SingletonCMN<GlobalEvent>.self.EVENT_VETERAN_LV_UP -= OnVeteranLvUp;
    }

    //事件处理函数
    public void OnVeteranLvUp(STG_Unit veteran,float level)
    {
        // With max_hp 400, heal_rate 0.15 and reduced_hp 100, this leaves 40; from 30 it would
        // reach -30 and be clamped to 0.
        veteran.reduced_hp -= veteran.unit_data.max_hp.value * heal_rate;
		veteran.reduced_hp = Mathf.Max(veteran.reduced_hp, 0);
	}
}
