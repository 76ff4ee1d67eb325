/*
 * Completes when the configured hero reaches the required level. Progress is set to the reported
 * level rather than incremented, so with num 5 a single level-up to 5 completes it.
 */
using UnityEngine;

public class Achievement_HERO_LEVEL_UP : Achievement
{
    
    public void OnHeroLevelUp(string hero_name, int level)
    {
        if (hero_name == this.sd.hero) {
            save_data.progress = level;
            CheckAndComplete();
        }
    }

    public override void BindEvent() {
        base.BindEvent();
        SingletonCMN<GlobalEvent>.self.HERO_LEVEL_UP += OnHeroLevelUp;
    }

    public override void UnBindEvent() {
        base.UnBindEvent();
        SingletonCMN<GlobalEvent>.self.HERO_LEVEL_UP -= OnHeroLevelUp;
    }
}
