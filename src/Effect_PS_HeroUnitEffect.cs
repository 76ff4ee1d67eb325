/*
 * Keeps a configured unit effect on the hero for the whole level. It applies the effect to the
 * current hero at level start and again on each hero spawn event. At level end it removes the
 * effect and unhooks.
 */
using UnityEngine;

/*
	effect "PS_HeroUnitEffect"

	end
 */
public class Effect_PS_HeroUnitEffect : CmdEffect {

    /// <summary>
    /// Only the most recently added effect is remembered, so LevelEnd removes that one alone.
    /// </summary>
    UnitEffect unit_effect;


    public override void LevelStart()
    {
        base.LevelStart();

        if (STG.self != null)
        {
            AddEffect(STG.self.hero_unit);
        }

        SingletonCMN<GlobalEvent>.self.EVENT_HERO_UNIT_SPAWN += OnHeroUnitSpawn;
    }

    public override void LevelEnd()
    {
        base.LevelEnd();
        if(unit_effect!=null)
        {
            unit_effect.host.RemoveEffect(unit_effect);
        }
        SingletonCMN<GlobalEvent>.self.EVENT_HERO_UNIT_SPAWN -= OnHeroUnitSpawn;
    }

    public void OnHeroUnitSpawn(STG_Unit hero)
    {
        AddEffect(hero);
    }

    private void AddEffect(STG_Unit hero)
    {
        if(hero == null)
        {
            return;
        }

        // The effect id is read on each add and must be a key in the effect table.
        string effect = sd.main.GetAsString("effect");

        unit_effect = hero.effect_host.AddUnitEffect_NEW(SDBase<SD_Effect>.dic[effect], null, 1, -1, false, cmd);
    }
}
