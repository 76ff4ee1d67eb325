/*
 * Mobile factory unit whose init, update and death overrides only call the STG_Unit versions.
 */
using UnityEngine;

public class Unit_MobileFac : STG_Unit
{
    public override void InitData()
    {
        base.InitData();
    }

    public override void Update()
    {
        base.Update();
    }

    protected override void DoDie()
    {
        base.DoDie();
    }
}
