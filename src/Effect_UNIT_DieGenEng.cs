/*
 * Adds the configured eng amount to the player's energy when the target dies, provided the dead
 * unit has a command.
 */
using UnityEngine;

/*
	effect "UNIT_DieGenEng"
		eng 1
	end
 */
public class Effect_UNIT_DieGenEng : UnitEffect {

    float refund;

    public override void OnStart()
    {
        base.OnStart();
        // eng defaults to 0, which makes the refund a no-op.
        refund = sd.main.GetAsFloat("eng", 0);

        target.EVENT_Die += OnUnitDie;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_Die -= OnUnitDie;
    }

    public void OnUnitDie(STG_Unit unit)
    {
        if(unit != null && unit.cmd != null)
        {
            STG.self.eng += refund;
        }
    }
}
