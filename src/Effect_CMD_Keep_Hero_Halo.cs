/*
 * Keeps the unit effect named by the "effect" key of this effect's data on the hero. The effect is
 * added to the current hero when a level starts, and to each hero as it spawns.
 */
using UnityEngine;

public class Effect_CMD_Keep_Hero_Halo : CmdEffect
{
    UnitEffect unit_effect;
    public override void OnStart()
    {
        base.OnStart();
        SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_START += OnLevelStart;
        SingletonCMN<GlobalEvent>.self.EVENT_HERO_UNIT_SPAWN += OnHeroUnitSpawn;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_START -= OnLevelStart;
        SingletonCMN<GlobalEvent>.self.EVENT_HERO_UNIT_SPAWN -= OnHeroUnitSpawn;
    }
    public void OnLevelStart()
    {
        // Skipped when no hero exists at level start; the spawn handler adds the effect once a
        // hero appears.
        if (STG.self.hero_unit != null)
        {
            var eff = sd.main.GetAsString("effect", "");
            unit_effect = STG.self.hero_unit.effect_host.AddUnitEffect(SD_Effect.dic[eff], null, -1, false);
        }
    }

    private void OnHeroUnitSpawn(STG_Unit hero)
    {
        var eff = sd.main.GetAsString("effect", "");
        // Same lookup and arguments as the level-start path, so both paths attach an identical
        // effect.
        unit_effect = hero.effect_host.AddUnitEffect(SD_Effect.dic[eff], null, -1, false);
    }
}
