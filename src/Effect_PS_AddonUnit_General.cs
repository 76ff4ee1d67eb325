/*
 * Summons one unit near the hero through a drop-pod effect. The in-flight counter is raised before
 * the asynchronous creation and lowered once the unit exists. The unit is registered and set to
 * follow the hero as a drone.
 */
using UnityEngine;

/*
	effect "PS_AddonUnit_General"
        unit    U_XXX
        life_time  77      在生成时设置
	end
 */
public class Effect_PS_AddonUnit_General : Effect_PS_AddonUnit {



    protected override void DoSmnSingleUnit()
    {
        base.DoSmnSingleUnit();
        units_num_summoning++;

        // life_time is read on every summon, and -1 leaves the unit's own lifetime unchanged.
        float life_time = sd.main.GetAsFloat("life_time",-1);

        // The spawn point is the hero's position offset by a random point within one unit.
        Vector3 pos = STG.self.hero_unit.transform.position + (Vector3)UnityEngine.Random.insideUnitCircle;

        STG.self.DoUnitCreateFX(pos, (Vector2 wpos) =>
        {
            STG_Unit u = STG_Unit.CreateUnitAsSMN(cmd, Fraction.PLAYER, wpos);
            if(life_time != -1)
            {
                u.life_time = life_time;
                u.max_life_time = life_time;
            }

            ((IDrone)u.move).SetDroneTarget(STG.self.hero_unit);
            units.Add(u);
            units_num_summoning--;

            STG.self.command.RegUnit(u);
        }, "U_DROPPOD_S");
    }
}
