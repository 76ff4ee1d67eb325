/*
 * Every gen_time seconds a MONSTER-fraction "BOX" unit is created at box_pos near the player base,
 * behind a drop-pod effect. With chance big_rate, its reward effect is marked big. box_pos is
 * picked at LevelStart and picked again after each spawn.
 */
using UnityEngine;

/// <summary>
/// 每120s于基地50米的范围内生成一个空投补给箱，该补给箱存在120秒后消失。25%的概率生成大补给箱
/// </summary>
public class Effect_CMD_Chrno_Box_Gen:CmdEffect
{

    float gen_time; //生成格挡时间
    float big_rate; //生成大宝箱概率

	public override void OnStart()
	{
		base.OnStart();
        gen_time = sd.main.GetAsFloat("gen_time");
        big_rate = sd.main.GetAsFloat("big_rate");

        // Starting the timer at gen_time means the first update that pushes it past gen_time
        // spawns a box at once, with no full wait.
        timer = gen_time;
	}

    Vector2 box_pos;
    public override void LevelStart()
    {
        base.LevelStart();
		// A unit direction times 3 plus an offset of length up to 1 puts the box between 2 and 4
		// units from the base.
		box_pos = STG.self.player_base_pos + UnityEngine.Random.insideUnitCircle.normalized * 3 + UnityEngine.Random.insideUnitCircle * 1;
	}

    float timer = 0;
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (STG.self == null)
            return;

        timer += STG.game_delta_time;
        // timer is reset to zero rather than reduced, so any overshoot is dropped.
        if(timer > gen_time)
        {
            timer = 0;
            GenBoxNearBase();
        }
    }

    public void GenBoxNearBase()
    {
		STG.self.DoUnitCreateFX(box_pos, delegate (Vector2 pos)
		{
			// The box is placed at box_pos, not at the pos the callback receives.
			var box = STG.self.CreateUnitFromSD("BOX", box_pos, Fraction.MONSTER);
			if (big_rate > 0 && Random.value < big_rate)
			{
				box.effect_host.GetEffect<Effect_UNIT_BOX_Reward>().is_big = true;
			}
			// Picked again after each spawn, so the next box lands somewhere else.
			box_pos = STG.self.player_base_pos + UnityEngine.Random.insideUnitCircle.normalized * 3 + UnityEngine.Random.insideUnitCircle * 1;
		}, "U_DROPPOD_TELEPORT");
    }
}
