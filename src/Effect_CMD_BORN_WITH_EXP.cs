/*
 * While active, grants the hero 15 experience through the hero level manager each time the global
 * level-start event fires, until the effect ends.
 */
using UnityEngine;

public class Effect_CMD_BORN_WITH_EXP : CmdEffect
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
    }

    private void OnLevelStart()
    {
        STG.self.hero_level_manager.InterfaceAddExp(15);
    }
}
