/*
 * On discovery, gives the player a small squad of one randomly chosen troop type. The squad is
 * built from that troop's command with pop cost set to zero and stationed just below the node.
 */
using UnityEngine;
using static CLEF;
using static ConstData;

public class Node_SP_RewardTroop : Node_SP_Unit
{
    public override void OnDiscover()
    {
        base.OnDiscover();
        //随机一个技能兵种
        WeightedList<string> pool = new WeightedList<string>();

        pool.Add("T_MARINE", 1);
        pool.Add("T_FORTRESS", 1);
        pool.Add("T_ROCKET_MAN", 1);
        pool.Add("T_ROCKET", 1);
        pool.Add("T_FIRE_SPRAY", 1);
        pool.Add("T_SLASH", 1);
        pool.Add("T_LIGHTENING", 1);
        pool.Add("T_WALL", 1);
        pool.Add("T_PIRECE", 1);
        pool.Add("T_FORCE_FLOATER", 1);
        pool.Add("T_MULTI_ROCKET", 1);

        // All eleven names weigh 1. A name with no SD_Cmd entry ends the reward with nothing
        // spawned.
        string res = pool.Get();
        if (!SDBase<SD_Cmd>.Has(res))
        {
            return;
        }
        //生成对应兵种的CMD
        EqCmd cmd = EqCmd.CreateFromString(res);
        cmd.pop_cost.SetDefaultValue(0f);

        //生成相当于200-300矿物成本的该兵种
        int max_num = 5;
        int n = 0;
        float left_metal = 250f;
        // Spawning stops once 250 metal is spent or 5 units exist. A 100-cost unit gives three
        // units, as the budget goes 250, 150, 50, then -50.
        while (left_metal > 0f && n < max_num)
        {
            left_metal -= cmd.sd.metal_cost;
            n++;
            STG_Unit unit = STG_Unit.CreateUnitWithCMD(cmd, Fraction.PLAYER, STG.toWP(pos) + Random.insideUnitCircle * 2f + new Vector2(0, -1));
            unit.SetAsStationed();
        }

    }
}
