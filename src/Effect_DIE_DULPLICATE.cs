/*
 * When the target unit is killed, spawns two temporary player-side copies from the same command,
 * each lasting 15 seconds.
 */
using UnityEngine;

public class Effect_DIE_DULPLICATE : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_Killed += OnKilled;
        Debug.Log("Effect_DIE_DULPLICATE start");
    }
    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_Killed -= OnKilled;
    }
    private void OnKilled(STG_Unit unit)
    {
        
        // Units with no command produce no copies.
        if (target.cmd != null)
        {
            for (int i = 0; i < 2; i++)
            {
                // Each copy lands at a random point exactly 1 unit from the dead unit's position.
                var pos = target.transform.position + (Vector3)Random.insideUnitCircle.normalized * 1;
                var new_u = STG_Unit.CreateUnitWithCMD(target.cmd, Fraction.PLAYER, pos);
                // Only troop copies are ordered to hold their spawn point and registered with the
                // player command.
                if (new_u.sd.unit_type == UNIT_TYPE.TROOP)
                {
                    new_u.move.MoveTo(pos);
                    STG.self.command.RegUnit(new_u);
                }

                new_u.max_life_time = 15;
                new_u.life_time = new_u.max_life_time;

            }
        }
    }
}
