/*
 * At start, looks up the effect definition named by the "sd" key and adds it to the core unit of
 * every target node in the level.
 */
using UnityEngine;

[xc.ExportCSLua]
public class Effect_STG_BOSS_EFFECT : Effect
{
    public override void OnStart()
    {
        base.OnStart();
        string key = sd.main.GetAsString("sd","");
        SD_Effect key_eff = SDBase<SD_Effect>.dic[key];
        foreach(MapNode node in STG.level_data.target_nodes)
        {
            node.core_unit.effect_host.AddUnitEffect_NEW(key_eff);
        }  
    }
}
