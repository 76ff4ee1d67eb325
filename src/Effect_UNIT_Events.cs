/*
 * Effect_UNIT_Killed_Base ties a unit effect's lifetime to its target's killed event and forwards
 * each kill to OnKilled. The subclasses override OnKilled either to add metal with floating text
 * or to drop a pickable command item at the target's position.
 */
using UnityEngine;

[xc.ExportCSLua]
public class Effect_UNIT_Killed_Base : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_Killed += OnKilled;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_Killed -= OnKilled;
    }

    public virtual void OnKilled(STG_Unit attacker)
    {
    }
}

[xc.ExportCSLua]
public class Effect_UNIT_Killed_Drop_Metal : Effect_UNIT_Killed_Base
{
    private float metal;
    public override void OnStart()
    {
        base.OnStart();
        metal = (sd.main.GetAsFloat("metal"));
    }
    public override void OnKilled(STG_Unit attacker)
    {
        base.OnKilled(attacker);
        // The metal is added straight to the global total, and the same amount is shown as
        // floating text where the unit died.
        STG.self.metal += metal;
        FloatText.CreateFloatText(ConstData.Wrap_Metal(ConstData.ICON_METAL+"+"+metal.ToString() ), target.transform.position, 0.8f);
    }
}

[xc.ExportCSLua]
public class Effect_UNIT_Killed_Drop_Item : Effect_UNIT_Killed_Base
{
    string sd_item;
    private bool instant;
    public override void OnStart()
    {
        base.OnStart();
        sd_item = (sd.main.GetAsString("sd"));
        instant = (sd.main.GetAsBool("instant"));
        SDBase<SD_Cmd>.Has(sd_item);
    }
    public override void OnKilled(STG_Unit attacker)
    {
        base.OnKilled(attacker);
        Pickable.GenPickable(target.transform.position,SDBase<SD_Cmd>.dic[sd_item],instant);
    }
}
