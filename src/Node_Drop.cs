/*
 * Places one unit from node data at the node, owned by the fraction named in the node's "fraction"
 * entry. "PLAYER" also marks the node complete right away, and any other value gives a monster
 * unit. No unit is created when the unit name is empty.
 */
using UnityEngine;

public class Node_Drop : MapNode
{
    public override void OnPrepare()
    {
        base.OnPrepare();
        deco_bd_num = 0;

        string unit = sd_node.unit;
        string fraction_str = sd_node.main.GetAsString("fraction", "");
        Fraction fraction = Fraction.MONSTER;
        switch (fraction_str)
        {
            case "PLAYER":
                fraction = Fraction.PLAYER;
                completed = true;
                break;
            case "MONSTER":
                fraction = Fraction.MONSTER;
                break;
        }

        if (string.IsNullOrEmpty(unit) == false)
        {

           core_unit = STG_Unit.CreateUnit(SD_UNIT.dic[unit], fraction,STG.toWP(pos));
        }
    }
}
