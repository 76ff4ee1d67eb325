/*
 * Behavior-tree leaf nodes that drive one unit's combat AI through the Unit_AI in each node's ai
 * field. Each PreCheck reads AI state (battle target, command-move flag, attack range) to decide
 * whether the node may run. The parent selector then calls OnEnter, OnUpdate and OnEnd as the
 * chosen node changes. Pursue and Attack share the attack range with different ratios, so a unit
 * can switch between chasing and firing. Move carries out commanded moves, Idle walks the unit
 * back to guard_pos, and Revenge reacts to whoever hurts the unit while no target is set.
 */
using UnityEngine;

// ---------------------------
// AI work as Node
// ---------------------------
public class BehavNode_AI : BehavNode
{
	public Unit_AI ai;
}

public class BehavNode_AI_State_Pursue : BehavNode_AI
{
	public bool no_search;

	float re_move_timer = 0.0f;

	/// <summary>
	/// Only moving troops with a live target, outside a command move, qualify, and only when at
	/// least 0.9 of attack range away; with range 10, Pursue qualifies at distance 9 or more.
	/// </summary>
	public override bool PreCheck()
	{
		if (ai.unit.sd.unit_type != UNIT_TYPE.TROOP || ai.unit.sd.mov_speed == 0f)
			return false;

		if (ai.battle_target == null || ai.battle_target.dead)
			return false;

		// if cmd_moving ignore
		if (ai.cmd_moving)
			return false;

		var dis = ai.GetDisToTarget();

		float ratio = 0.9f;

		//if not out of range
		if (dis < ai.wp_data.attack_range.value * ratio)
			return false;

		return true;
	}

	public override void OnEnter()
	{
		base.OnEnter();

		ai.unit.move.MoveTo(ai.battle_target.transform.position);
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		if (ai.battle_target == null || ai.battle_target.dead)
		{
			DoComplete();
			return;
		}

		re_move_timer += STG.game_delta_time;

		if (re_move_timer > 1.0f)
		{
			re_move_timer = 0;
			ai.unit.move.MoveTo(ai.battle_target.transform.position);
		}

	}

	public override void OnEnd()
	{
		base.OnEnd();

		ai.unit.move.Stop();
	}

}

public class BehavNode_AI_State_Attack : BehavNode_AI
{
	public bool no_search;

	/// <summary>
	/// While this node is running and the reloader reports a locked attack in progress, it stays
	/// eligible even with a dead or missing target, so a started attack is not cut off.
	/// </summary>
	public override bool PreCheck()
	{
		//if during atk preiod
		if (parent != null)
		{
			if (parent.IsRunningNode(this))
			{
				if (ai.reloader.ATTACK_LOCK && ai.reloader.IsDuringAttack())
				{
					return true;
				}
			}
		}


		if (ai.battle_target == null || ai.battle_target.dead)
			return false;

		var dis = ai.GetDisToTarget();

		// With range 10 the node is entered at distance 9 or less but, once running, holds until
		// the target is farther than 11; the 9 matches Pursue's threshold.
		float ratio = 0.9f;
		//if is current running node, need to be wider, to avoid ranged unit idle and attack loop
		if (parent != null)
		{
			if (parent.IsRunningNode(this))
			{
				ratio = 1.1f;
			}
		}

		//if distance <= atk search range
		if (dis > ai.wp_data.attack_range.value * ratio)
			return false;

		return true;
	}

	public override void OnEnter()
	{
		base.OnEnter();

		ai.in_battle = true;
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		if (ai.reloader.reloader_ready)
		{
			ai.reloader.Attack();
		}

		if (!no_search)
		{
			ai.TryToSearch(0.02f);

			if (ai.battle_target != ai.reloader.trigger_target)
			{
				ai.reloader.trigger_target = ai.battle_target;
			}
		}
	}

	public override void OnEnd()
	{
		base.OnEnd();

		ai.in_battle = false;
	}

	public override void OnDrawGizmos()
	{
		base.OnDrawGizmos();

		Gizmos.color = Color.red;
		if (ai.battle_target != null)
		{
			Gizmos.DrawLine(ai.transform.position, ai.battle_target.transform.position);
		}
	}
}

public class BehavNode_AI_State_Attack_Always : BehavNode_AI
{
	public bool no_search;

	public override bool PreCheck()
	{
		return true;
	}

	public override void OnEnter()
	{
		base.OnEnter();

		ai.in_battle = true;
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		if (ai.reloader.reloader_ready)
		{
			ai.reloader.Attack();
		}

		if (!no_search)
		{
			ai.TryToSearch(0.02f);
		}
	}

	public override void OnEnd()
	{
		base.OnEnd();

		ai.in_battle = false;
	}
}

public class BehavNode_AI_State_Move : BehavNode_AI
{
	public bool no_search;

	public override bool PreCheck()
	{
		//If cmd move 
		if (ai.cmd_moving)
		{
			return true;
		}

		return false;
	}

	Vector3 last_move_target;

	/// <summary>
	/// Grace period in game seconds after each entry during which a nearby battle target cannot
	/// cancel the command move.
	/// </summary>
	float force_move_timer = 0.3f;

	public override void OnEnter()
	{
		base.OnEnter();

		ai.unit.move.MoveTo(ai.guard_pos);
		last_move_target = ai.guard_pos;

		if (!no_search)
		{
			if (ai.unit.fraction == Fraction.MONSTER)
			{
				ai.TryToSearch(1f);
			}
		}

		force_move_timer = 0.3f;
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		force_move_timer -= STG.game_delta_time;

		//确保到达空闲处理节点移除
		if (!ai.unit.move.moving)
		{
			DoComplete();
			return;
		}


		// Unless force_move is set, once the 0.3-second grace has passed, a battle target within 3
		// units by GetDisToCMDPOS ends the move early.
		if (!ai.force_move)
		{
			if (force_move_timer < 0)
			{
				//Cancel moving if battle target occurs
				if (ai.battle_target != null)
				{
					if (ai.GetDisToCMDPOS(ai.battle_target.transform.position) < 3)
					{
						DoComplete();
					}
				}
			}
		}

		//Update guard pos trace
		if (last_move_target != ai.guard_pos)
		{
			ai.unit.move.MoveTo(ai.guard_pos);
			last_move_target = ai.guard_pos;
		}

		if (!no_search)
		{
			ai.TryToSearch(0.1f);
		}
	}

	/// <summary>
	/// Clearing cmd_moving makes Move fail its PreCheck on the next selection. Resetting guard_pos
	/// to where the unit stopped keeps Idle from walking it back to the old spot.
	/// </summary>
	public override void OnEnd()
	{
		base.OnEnd();

		ai.cmd_moving = false;
		ai.unit.move.Stop();
		ai.guard_pos = ai.unit.transform.position;
	}

	public override void OnDrawGizmos()
	{
		base.OnDrawGizmos();

		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(ai.transform.position, ai.wp_data.attack_range.value * 0.9f);
		Gizmos.DrawWireSphere(ai.transform.position, ai.wp_data.attack_range.value * 1.1f);
	}
}

public class BehavNode_AI_State_Idle : BehavNode_AI
{
	public bool no_search;

	public float last_move_back_time = 0;

	public override bool PreCheck()
	{
		return true;
	}

	public override void OnEnter()
	{
		base.OnEnter();

		ai.TryToSearch(0.2f);
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		// Only non-drone troops with speed and no target walk back. Each order needs more than 3
		// units from guard_pos and at least 5 seconds of Time.time since the last one; for
		// example, 4 units away and 6 seconds since the last order issues a new MoveTo.
		if (ai.battle_target == null && ai.unit.move != null && !(ai.unit.move is IDrone) && ai.unit.sd.unit_type == UNIT_TYPE.TROOP && ai.unit.sd.mov_speed > 0)
		{
			if ((ai.guard_pos - ai.unit.transform.position).magnitude > 3 && Time.time > last_move_back_time + 5)
			{
				ai.unit.move.MoveTo(ai.guard_pos);
				last_move_back_time = Time.time;
			}
		}

		if (!no_search)
			ai.TryToSearch(0.1f);
	}
}

public class BehavNode_AI_Revenge : BehavNode_AI
{
	/// <summary>
	/// Game seconds since the last revenge attempt; a hit is acted on only once this reaches 1, and
	/// it resets even if the attempt is then dropped.
	/// </summary>
	float timer;

	public override bool PreCheck()
	{
		if (ai.battle_target != null)
			return false;

		return true;
	}

	public override void OnEnter()
	{
		base.OnEnter();

		ai.unit.EVENT_Hurt += OnDam;
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		timer += STG.game_delta_time;
	}

	public override void OnEnd()
	{
		base.OnEnd();

		ai.unit.EVENT_Hurt -= OnDam;
	}

	void OnDam(STG_Unit target, STG_Unit attker, bool ret)
	{
		TryRevenge(attker);
	}

	void TryRevenge(STG_Unit revenge_target)
	{
		if (timer < 1)
			return;
		timer = 0;

		if (ai.unit.dead)
			return;

		if (revenge_target == null || revenge_target.dead)
			return;

		// if out of aggro range, always do move revenge
		bool revenge_in_trigger_range = ai.target_ref.CanTarget(revenge_target);

		if (ai.unit.move == null || ai.unit.unit_data.move_speed.value == 0)
		{
			revenge_in_trigger_range = false;
		}

		// Otherwise guard_pos is set 0.9 units from the unit, directly away from the attacker;
		// with the unit at (0,0) and the attacker at (5,0) it becomes (-0.9,0).
		if (revenge_in_trigger_range)
		{
			ai.unit.move.MoveTo(revenge_target.transform.position);
		}
		else
		{
			//修改guard pos
			if (revenge_target != null)
				ai.guard_pos = ai.transform.position -
				               (revenge_target.transform.position - ai.transform.position).normalized * 0.9f;
			else
			{
				ai.guard_pos += (Vector3) Random.insideUnitCircle * 1f;
			}

			//Update guard pos imme.
			if (ai.unit.sd.unit_type == UNIT_TYPE.TROOP && ai.unit.move != null)
			{
				ai.unit.move.MoveTo(ai.guard_pos);
			}
		}
	}
}
