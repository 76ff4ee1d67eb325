/*
 * After base preparation, spawns num extra units of the configured type and faction around the
 * node when its data names an extra_unit.
 */
using UnityEngine;
using static CLEF;
using static ConstData;

public class Node_SP_Unit_Extra : Node_SP_Unit
{
    public override void OnPrepare()
    {
        base.OnPrepare();
        if (sd_node.main.Has("extra_unit"))
        {
            string extra_unit = sd_node.main.GetAsString("extra_unit");
            Fraction extra_f = sd_node.main.GetAsEnum<Fraction>("extra_f", Fraction.MONSTER);
            int num = sd_node.main.GetAsInt("num", 0);
            for (int i = 0; i < num; i++)
            {
                // The offset is 2.5 units in a random direction plus up to 1 more, so units land
                // 1.5 to 3.5 from the node.
                STG_Unit.CreateUnit(SDB_UNIT.dic[extra_unit], extra_f, STG.toWP(pos) + UnityEngine.Random.insideUnitCircle.normalized * 2.5f + UnityEngine.Random.insideUnitCircle);
            }
        }
    }

    
}
