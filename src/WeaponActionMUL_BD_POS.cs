/*
 * Splits one call into several next calls, one for each buildable grid slot found near tar_pos.
 * Each call uses the slot's world position as both origin and target.
 */
using UnityEngine;

/// <summary>
/// 搜索符合地块要求的建筑位置,在搜索范围内尽可能生成数量相同的单元
/// 若数量不够,多余单元取消施法(不会平白消耗POP开销)
/// </summary>
public class WeaponActionMUL_BD_POS : WeaponAction
{
    int sum_num;

    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        sum_num = parseObj.GetAsInt("sum_num",-1);
    }

    public override void Call()
    {
        base.Call();
        // A sum_num of -1 reads the count from the command's smn_num, truncated to an int. The
        // field is overwritten, so the value is read only once.
        if(sum_num==-1)
        {
            sum_num = (int)wp_data.cmd.Get<float>("smn_num").value;
        }
        for (int i = 0; i < sum_num; i++)
        {
            // Each pass searches from the same cell, and a pass that finds no slot makes no call.
            Inctor2? building_pos = ConstData.GetNearbyBuildableSlot(1, STG.toGrid(tar_pos), true);
            if(building_pos!=null)
            {
                Inctor2 final_grid = building_pos.Value;
                Debug.Log("MUL_BD_POS call next" + final_grid);
                sd.Next(this, attacker, target, STG.toWP(final_grid), STG.toWP(final_grid), base_damage);
            }
        }
    }
}
