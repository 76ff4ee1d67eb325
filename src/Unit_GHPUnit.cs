/*
 * Plays shield-style visuals for this unit: a hit effect on each non-persistent hurt and a break
 * effect on death, both subscribed in Init.
 */
using DG.Tweening;
using UnityEngine;

public class Unit_GHPUnit : UnitAddon
{
    public override void Init(STG_Unit unit_)
    {
        base.Init(unit_);
        unit.EVENT_Hurt += OnGHPHurt;
        unit.EVENT_Die += OnGHPDie;
    }
    
    public void OnGHPHurt(STG_Unit vcitim,STG_Unit attacker,bool persitent)
    {
        if (persitent)
        {
            return;
        }
        VEffect.CreateAtUnit("U_GHPSHD_UnderATK_CASTER_SORT",unit);
    }

    public void OnGHPDie(STG_Unit vcitim)
    {
        VEffect.CreateAtUnit("U_GHPSHD_Break_CASTER", unit);
    }
}
