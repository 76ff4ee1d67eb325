/*
 * Once per second of game time, finds every unit that matches a selector built from the effect's
 * data and gives each one the configured unit effect. OnStart reads both the selector and the
 * effect definition before any update runs.
 */
using UnityEngine;

[xc.ExportCSLua]
public class Effect_GLOBAL_UNIT_EFFECT_CASTER: Effect
{
    SD_Effect add_effect;
    UnitSelector selector;

    float timer;
    public override void OnStart()
    {
        base.OnStart();
        add_effect = SDBase<SD_Effect>.dic[sd.main.GetAsString("effect")];
        if(add_effect == null)
        {
            Debug.LogError("effect require!");
        }
        selector = new UnitSelector();
        selector.LoadFrom(sd.main);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        timer += STG.game_delta_time;

        // Subtracting 1 instead of resetting keeps any overshoot, so a frame that brings timer to
        // 1.3 leaves 0.3 toward the next tick.
        if(timer >= 1)
        {
            timer -= 1;
            var contain_units = STG.self.unit_manager.GetUnitWith(selector);    
            foreach(STG_Unit u in contain_units)
            {
                u.effect_host.AddUnitEffect_NEW(add_effect, null, 0, 1f);
            }
        }
    }
}
