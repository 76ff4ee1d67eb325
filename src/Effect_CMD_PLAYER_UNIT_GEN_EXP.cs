/*
 * While active, gives the hero 1 experience whenever a player-side unit other than the hero dies,
 * but only while a hero exists. The death handler is attached at each level start and detached
 * when the effect ends, so deaths before the first level start are not counted.
 */
using UnityEngine;

public class Effect_CMD_PLAYER_UNIT_GEN_EXP : CmdEffect
{
    public override void OnStart()
    {
        base.OnStart();
        SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_START += OnLevelStart;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_START -= OnLevelStart;
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_DIED -= OnUnitDied;
    }

    private void OnLevelStart()
    {
        // A single unit-death handler is kept registered while the effect is active.
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_DIED -= OnUnitDied;
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_DIED += OnUnitDied;
    }

    private void OnUnitDied(STG_Unit u)
    {
        if (u.fraction == Fraction.PLAYER)
        {
            if (u == STG.self.hero_unit) return;
            var val = 1;
            if (STG.self.hero_unit != null)
            {
                STG.self.hero_level_manager.InterfaceAddExp(val);
            }
        }
    }
}
