/*
 * Moves the action's target position and then passes it on: to the nearest telepoint unit or
 * completed node, to the player base, or ahead of the hero group, depending on the parsed flags.
 * It can also place or move a back-teleport unit at the hero's position. Call applies to_node,
 * to_home and to_hero in that order, so a later enabled flag overwrites the tar_pos set by an
 * earlier one. It ends by calling sd.Next with tar_pos as both positions and spawning an area
 * effect there.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Video;

public class WeaponActionADJUST_POS : WeaponAction
{
	float rd_offset;
	bool to_home;
	bool to_node;
	bool to_hero;
	bool move_cam;
	bool create_back_node;
	/// <summary>
	/// Names the unit definition used both to find existing back-teleport units and to create a new
	/// one.
	/// </summary>
	string sd_telepoint;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
		to_home = parseObj.GetAsBool("to_home");
		to_node = parseObj.GetAsBool("to_node");
		to_hero = parseObj.GetAsBool("to_hero");
		move_cam = parseObj.GetAsBool("move_cam");
		create_back_node = parseObj.GetAsBool("create_back_node");

        sd_telepoint = parseObj.GetAsString("sd_telepoint");
    }
    public override void Call()
    {
        base.Call();
        List<STG_Unit> telepoints = new List<STG_Unit>();
        if (to_node)
        {
            // Starting at the player base means the target falls back to the base when no
            // candidate lies closer than min_distance.
            Vector2 pos = (Vector2)STG.self.player_base_pos;
			// The default search radius is 3, replaced by the weapon's aoe_size when weapon data
			// exists; only candidates strictly closer than this can win.
			float min_distance = 3;
			if(wp_data != null)
			{
				min_distance = wp_data.aoe_size.value;
			}

            // One pass collects units of the sd_telepoint type and tracks the nearest
            // telepoint-flagged unit. For example, units at distances 2 and then 1.5 with a limit
            // of 3 first set the limit to 2 and then to 1.5.
            foreach (var u in STG.self.unit_manager.all.Keys)
            {
                if (u.sd.name == sd_telepoint)
                {
                    telepoints.Add(u);
                }
                if (u.unit_data.telepoint.value)
                {
                    Vector2 u_pos = u.transform.position;
                    float tarDistance= Vector2.Distance(u_pos, tar_pos);
                    if (tarDistance < min_distance )
                    {
                        min_distance = tarDistance;
                        pos = u_pos;
                    }
                }

			}


			// Completed nodes with a core unit compete under the same shrinking min_distance, so
			// the nearest unit or node overall wins.
			foreach (var node in STG.level_data.nodes) {
                if (!node.completed) continue;
				if (node.core_unit == null)
						continue;
				Vector2 node_pos = STG.toWP (node.pos);
				float tarDistance = Vector2.Distance (node_pos, tar_pos);
				if (tarDistance < min_distance) {
					min_distance = tarDistance;
					pos = node_pos;
				}
			}
			// Jitters the spot by up to 3 units and shifts it down by 2 from the chosen anchor.
			tar_pos =pos+ UnityEngine.Random.insideUnitCircle*3+Vector2.down*2;
            // The camera follows only when no telepoint or node was chosen and the anchor is still
            // the base.
            if ((move_cam)&& (pos==(Vector2)STG.self.player_base_pos))
            {
                STG.self.cam.LookAt(tar_pos);
            }
        }
		if (to_home)
		{
			tar_pos = STG.self.player_base_pos + UnityEngine.Random.insideUnitCircle * 3 + Vector2.down * 2;
            if (move_cam)
            {
                STG.self.cam.LookAt(tar_pos);
            }
        }
		if (to_hero)
		{
			// Refreshes avg_pos before it is read.
			STG.self.command.UpdateAvePos();
			Vector2 auv_pos = (Vector2)STG.self.command.avg_pos;
			Vector2 auv_dir = (Vector2)STG.self.command.cur_dir;

			// Aims 3 units ahead along the current direction; a zero direction normalizes to zero,
			// which leaves the average position.
			tar_pos = auv_pos + auv_dir.normalized*3;
		}

		if (create_back_node)
		{
            telepoints.Sort((STG_Unit lhs, STG_Unit rhs) => { return lhs.dead ? -1 : (rhs.dead ? 1 : 0); });
			bool create=false;
			// Creation is considered only when a living hero is more than 10 units from the base.
			if (STG.self.hero_unit != null && !STG.self.hero_unit.dead &&
				Vector2.Distance (STG.self.hero_unit.transform.position, STG.self.player_base_pos) > 10) {
				create=true;
			}

			// Any completed player-owned node within 10 units of the hero cancels creation; the
			// loop breaks once create is false.
			foreach (var node in STG.level_data.nodes)
			{
                if (!node.completed) continue;
                if (!create)
                    break;
                if (node.core_unit == null)
					continue;
                if (node.core_unit.fraction != Fraction.PLAYER)
                    continue;
                if (Vector2.Distance(STG.toWP(node.pos), STG.self.hero_unit.transform.position) < 10)
                {
                    create = false;
                }
                    
			}

            //arrive
            if (telepoints.Count > 0 && Vector2.Distance(telepoints[0].transform.position, tar_pos) < 3 && !telepoints[0].dead)
            {
                // The first listed telepoint is removed when the new target lands within 3 units
                // of it.
                telepoints[0].Die(true);
            }

            if (create)
            {
				bool create_new = true;
				STG_Unit telepoint=null;
                // Reuses and warps the first living telepoint; a new unit is created only when
                // none is alive.
                foreach (var node in telepoints)
                {
                    if (!node.dead)
                    {
						create_new = false;
						telepoint = node;
						break;
                    }
                }
				if(create_new == true)
                    telepoint = STG_Unit.CreateUnit(SDBase<SD_UNIT>.dic[sd_telepoint], Fraction.PLAYER, STG.self.hero_unit.transform.position);
				else
                {
                    telepoint.move.WarpTo(STG.self.hero_unit.transform.position);
                }
              
            }

        }
        
        sd.Next(this, attacker, target, tar_pos, tar_pos, base_damage);
        VEffect.CreateAtPos("H_CHRNO_FIGHTER_TP_AREA", tar_pos);
        
    }
}
