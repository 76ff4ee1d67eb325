/*
 * A battle node. Discovering it spawns one of five stationed player squads around the node, and
 * the death of its core unit completes the node at the spot where the unit died.
 */
using UnityEngine;
using static CLEF;
using static ConstData;

public class Node_SP_Unit_Battle : Node_SP_Unit
{
    public override void OnPrepare()
    {
        base.OnPrepare();

        core_unit.EVENT_Die += OnCoreUnitDie;
    }

    public override void OnDiscover()
    {
        base.OnDiscover();
        // Random.Range with ints excludes 5, so cases 0 to 4 are equally likely and the default
        // case is never reached.
        switch (Random.Range(0, 5))
        {
            case 0:
                GenUnit("T_INSTANT_BOT", 4);
                break;
            case 1:
                GenUnit("T_FORTRESS", 1);
                break;
            case 2:
                GenUnit("T_ROCKET", 2);
                break;
            case 3:
                GenUnit("T_DOCTOR_SLASH", 3);
                break;
            case 4:
                GenUnit("T_LASER_BOT", 2);
                break;
            default:
                break;
        }
    }

    private void GenUnit(string sd_unit, int num)
    {
        for (int i = 0; i < num; i++)
        {
            // Each offset is a 2-unit step in a random direction plus up to 1 more, which places
            // each unit 1 to 3 units from pos.
            STG_Unit new_unit = STG.self.CreateUnitFromSD(sd_unit, pos + (Vector2)(Vector3)(Random.insideUnitCircle.normalized * 2f + Random.insideUnitCircle), Fraction.PLAYER);
            new_unit.SetAsStationed();
        }
    }

    private void OnCoreUnitDie(STG_Unit u)
    {
        core_unit.EVENT_Die -= OnCoreUnitDie;
        OnComplete(u.transform.position);
    }
}
