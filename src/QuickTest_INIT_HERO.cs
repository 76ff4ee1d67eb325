/*
 * Waits for the next level-start event, unsubscribes, and calls SetUpHero when the level data is a
 * LevelData_Empty. OnEnd also unsubscribes, covering the case where the event never fired.
 */
using UnityEngine;

public class QuickTest_INIT_HERO : QuickTestScript
{
    public override void OnStart()
    {
        base.OnStart();
        SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_START += OnLevelStart;
    }


    public void OnLevelStart()
    {
        SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_START -= OnLevelStart;
        if (STG.level_data is LevelData_Empty)
        {
            (STG.level_data as LevelData_Empty).SetUpHero();
        }
        
    }

    public override void OnEnd()
    {
        SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_START -= OnLevelStart;
        base.OnEnd();
    }
}
