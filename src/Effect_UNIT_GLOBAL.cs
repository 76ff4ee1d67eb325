/*
 * Ties a unit's presence to one layer of a level-wide effect. On the first Update it adds a layer
 * of the "eff" effect to the level script's effect host, and on end it removes that layer again.
 * Level end flags this effect for deletion.
 */
using UnityEngine;

public class Effect_UNIT_GLOBAL : UnitEffect
{
    private Effect global_effect;
    public bool inited;

    public override void OnStart()
    {
        base.OnStart();
        SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_END += OnLevelEnd;
    }

    public override void Update(float delta)
    {
        base.Update(delta);

        // inited makes this run only once, on the first Update after start.
        if (inited == false)
        {
            inited = true;
            OnUnitReady();
        }
    }

    void OnLevelEnd()
    {
        tobedel = true;
    }

    void OnUnitReady()
    {
        string eff = sd.main.GetAsString("eff");
        if (SDBase<SD_Effect>.Has(eff, true))
        {
            var sd_eff = SDBase<SD_Effect>.dic[eff];
            global_effect = STG.level_data.cpscript.effect_host.AddEffect_Layer(sd_eff, 1, false);
        }
    }

    public override void OnEnd()
    {
        base.OnEnd();

        if (global_effect != null)
        {
            global_effect.layer--;
            global_effect.OnLayerChange();
        }
    }

}
