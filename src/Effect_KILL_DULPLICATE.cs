/*
 * Each time the target unit kills, spawns one player-side copy from its command. The copy lasts 20
 * seconds and starts with the same damage taken as the original.
 */
using UnityEngine;

public class Effect_KILL_DULPLICATE : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_Kill += OnKill;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_Kill -= OnKill;
    }
    private void OnKill(STG_Unit unit)
    {
        
        if (target.cmd != null)
        {
            // The copy appears at a random point exactly 1 unit away; only troop copies are told
            // to hold there and join the player command.
            var pos = target.transform.position + (Vector3)Random.insideUnitCircle.normalized * 1;
            var new_u = STG_Unit.CreateUnitWithCMD(target.cmd, Fraction.PLAYER, pos);
            if(new_u.sd.unit_type == UNIT_TYPE.TROOP)
            {
                new_u.move.MoveTo(pos);
                STG.self.command.RegUnit(new_u);
            }

            new_u.max_life_time = 20;
            new_u.life_time = new_u.max_life_time;
            // Copying the reduced values rather than current hp leaves the copy equally wounded.
            new_u.reduced_hp = target.reduced_hp;
            new_u.reduced_shd = target.reduced_shd;
        }

    }
}
