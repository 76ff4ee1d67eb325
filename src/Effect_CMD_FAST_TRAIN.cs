/*
 * At LevelStart a MUL mod by time_rate is put on the worker's time_max, or on bd_time when there
 * is no worker. The handler is then subscribed to cmd's unit creation. Each new unit has a
 * hurt_rate chance of starting with damage_rate of its max hp missing. LevelEnd unsubscribes.
 */
using UnityEngine;

/// <summary>
/// 生产时间缩短10%
/// 生产时单位10%的概率受到50%的损伤，
/// </summary>
public class Effect_CMD_FAST_TRAIN : CmdEffect
{
    float damage_rate;
    float hurt_rate;
    float time_rate;


	public override void LevelStart()
	{
		base.LevelStart();

		time_rate = sd.main.GetAsFloat("time_rate");
		hurt_rate = sd.main.GetAsFloat("hurt_rate");
		damage_rate = sd.main.GetAsFloat("damage_rate");

		if (cmd.worker != null)
		{
			cmd.worker.time_max.CreateMod(ModAction.MUL, time_rate, mods);
		}
		else//多个部署，如果比资源说最大数量，依然受到该天赋影响
		{
			cmd.bd_time.CreateMod(ModAction.MUL, time_rate, mods);
		}

		//需要用到事件
		cmd.EVENT_UNIT_CREATE += OnUnitCreate;
	}

	public override void LevelEnd()
	{
		base.LevelEnd();
		cmd.EVENT_UNIT_CREATE -= OnUnitCreate;
	}

	public void OnUnitCreate(STG_Unit unit)
	{
        if (Random.value < hurt_rate)
        {
            // With max_hp 200 and damage_rate 0.5, reduced_hp is set to 100; any earlier value is
            // overwritten.
            unit.reduced_hp = unit.unit_data.max_hp.value * damage_rate;
        }
	}
}
