/*
 * Enemy nest unit that keeps a fixed five-entry table and a step counter that AttackWave advances.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BD_MonsterNest : STG_Unit
{
    List<int >nums;
    int times;
    public override void InitData()
    {
        base.InitData();
        nums=new List<int>();
        nums.AddRange(new List<int>{
            5,10,15,20,20
        });
    }
    public void AttackWave()
    {
        // The clamp keeps times at 4, the last index of nums, however many waves follow.
        times++;
        if (times>=nums.Count)
        {
            times=nums.Count-1;
        }
    }
    protected override void DoDie()
    {
        base.DoDie();
    }
}
