/*
 * A node that, when prepared, spawns the unit named in its data at its world position, in the
 * data's fraction or in MONSTER by default.
 */
using UnityEngine;
using static CLEF;
using static ConstData;

public class Node_SP_Unit : Node_SP
{
    public override void OnPrepare()
    {
        base.OnPrepare();
        string cu = sd_node.unit;
        Fraction f = sd_node.main.GetAsEnum<Fraction>("fraction", Fraction.MONSTER);
        if (!string.IsNullOrEmpty(cu))
        {
            core_unit = STG_Unit.CreateUnit(SDB_UNIT.dic[cu], f, STG.toWP(pos));
        }
    }


}
