/*
 * Unit effect that marks its target with a mini drop icon. On death it picks a random entry from
 * the common table named by cmn_table and spawns that many of the entry's unit as stationed player
 * units.
 */
using UnityEngine;

public class Effect_UNIT_DROP_Reward : UnitEffect
{
    public GameObject mini_icon;
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_Die += OnUnitDie;
        mini_icon=STG.self.CreateRes("MINI_DROP",target.transform);
        mini_icon.transform.position=target.transform.position;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_Die -= OnUnitDie;
        GameObject.Destroy(mini_icon);
    }
    void OnUnitDie(STG_Unit u)
    {
        GenReward();
    }
    public void GenReward()
    {
        string cmn_table=sd.main.GetAsString("cmn_table","");
        if (!SDBase<SD_Common>.Has(cmn_table)) {return;}
        var cmn=SDBase<SD_Common>.dic[cmn_table].GenGroupRandomSimple();
        string sd_unit=cmn.value_unit;
        // The count is truncated, so 2.9 spawns 2 units, and zero or less spawns none.
        int num=(int)cmn.value_float;
        GenUnit(sd_unit,num);
    }
    void GenUnit(string sd_unit,int num)
    {
        for (int i = 0; i < num; i++)
        {
            // Each unit lands at a random point within 1.5 units of the target.
            STG.self.CreateUnitFromSD(sd_unit,
                target.transform.position+(Vector3)UnityEngine.Random.insideUnitCircle*1.5f,
                Fraction.PLAYER).SetAsStationed();
        }
    }
}
