using System.Collections.Generic;
using UnityEngine;

//护盾道具全局效果-给每个友方单位都绑定
public class Effect_S_SHIELD_ITEM : GlobalUnitEffect
{
    /// <summary>
    /// One shared pool for every bound unit; each hit drains it for all of them.
    /// </summary>
    float value;
    const string VISUAL_EFF_NAME = "DamTransfer<VISUAL>";
    public override void OnStart()
    {
        base.OnStart();
        value = sd.main.GetAsFloat("value");
    }

    public override void OnEnd()
    {
        base.OnEnd();
        //把一切事件拿掉
        foreach (var unit in units)
        {
            unit.EVENT_HURT_BEFORE -= OnUnitDam;
        }
        foreach (var eff in effs)
        {
            eff.tobedel = true;
        }
    }

    List<STG_Unit> units = new List<STG_Unit>();
    List<Effect> effs = new List<Effect>();
    public override void PerUnitStart(STG_Unit unit)
    {
        base.PerUnitStart(unit);
        //装饰效果
        units.Add(unit);
        effs.Add(unit.effect_host.AddUnitEffect_NEW(SDBase<SD_Effect>.dic[VISUAL_EFF_NAME],null,1));
        unit.EVENT_HURT_BEFORE += OnUnitDam;
    }
    public override void PerUnitDie(STG_Unit unit)
    {
        base.PerUnitDie(unit);
        units.Remove(unit);
        // The lookup by name must find the same visual effect that PerUnitStart added, or the list
        // keeps a stale entry.
        effs.Remove(unit.effect_host.GetEffect(VISUAL_EFF_NAME));
        unit.EVENT_HURT_BEFORE -= OnUnitDam;
    }

    protected void OnUnitDam(ref STG_Unit arg0, ref STG_Unit unit, ref float damage)
    {
        // Damage is taken from the pool. Once it goes below zero, the overflow is worked out, the
        // shield ends, and only the overflow passes through; otherwise the hit is zeroed.
        value -= damage;
        if (value < 0)
        {
            damage = Mathf.Min(damage, -value);
            tobedel = true;//对该单位的钝化效果也结束了
        }
        VEffect.CreateAtUnit("U_GHPSHD_UnderATK_CASTER_SORT", unit, true);
        if (value >= 0) damage = 0f;
    }
}
