/*
 * Gives the unit the HERO_VETERAN effect on Init, adding it once and refreshing it afterwards. It
 * also publishes the unit as STG.self.hero_unit on every game update.
 */
using DG.Tweening;
using UnityEngine;

public class Unit_Hero : UnitAddon
{
    public UnitEffect effect_level;
    public override void Init(STG_Unit unit_)
    {
        base.Init(unit_);
        if (effect_level == null)
            effect_level = unit.effect_host.AddUnitEffect(SDBase<SD_Effect>.dic["HERO_VETERAN"], unit, -1, false);
        else
            effect_level.Refresh();
    }

    public override void OnGameUpdate()
    {
        base.OnGameUpdate();
        STG.self.hero_unit = unit;
    }
    public void DoLevelUp()
    {
        // Same add-or-refresh as Init, so repeated level-ups refresh one effect rather than
        // stacking new ones, followed by the level-up visual.
        if (effect_level == null)
            effect_level = unit.effect_host.AddUnitEffect(SDBase<SD_Effect>.dic["HERO_VETERAN"], unit, -1, false);
        else
            effect_level.Refresh();
        VEffect.CreateAtUnit("U_LEVELUP_HERO_EFFECT", unit);
    }
}
