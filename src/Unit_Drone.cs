/*
 * Drone that dies when its bound unit is missing or dead. While it has no target, or is set to
 * ignore targets, it drifts back toward the bound unit once farther than 2 units away. It reissues
 * a move at most every 0.1 s of game time, aiming at a random point near the bound unit.
 */
using UnityEngine;

//unit
public class Unit_Drone : STG_Unit
{
    public STG_Unit binded_unit;

    private float timer = 0;
    private float time_max = 0.1f;

    private bool ignore_target = false;

    public override void InitData()
    {
        base.InitData();

        // Read from the unit's config and false when absent. When true, the drone keeps following
        // even while it has a target.
        ignore_target = sd.main.GetAsBool("ignore_target", false);
    }

    public override void OnGameUpdate()
    {
        base.OnGameUpdate();

        if (binded_unit == null || binded_unit.dead)
        {
            Die(true);
            return;
        }

        if (ignore_target || unit_ai.battle_target == null)
        {
            Vector2 dir = binded_unit.transform.position - transform.position;
            if (dir.magnitude > 2.0f)
            {
                timer += STG.game_delta_time;

                if (timer > time_max)
                {
                    timer = 0;
                    // The goal is 1 unit short of the bound unit, then offset by up to 1 unit at
                    // random. A drone 5 away heads to a point roughly 1 unit from the bound unit.
                    var pos = binded_unit.transform.position - (Vector3)dir.normalized * 1.0f;   //距離拉近
                    pos += (Vector3)Random.insideUnitCircle * 1.0f;  //距離加隨機
                    move.MoveTo(pos);
                }
            }
        }
    }
}
