/*
 * Counts chapter wins that match a configured chapter key, difficulty index and hero, and
 * completes once the count reaches the required number.
 */
using UnityEngine;

public class Achievement_COMPLETE_CP : Achievement
{

    string cp_name;
    int diff;


    public override void Init()
    {
        base.Init();
        cp_name = sd.main.GetAsString("key");
        diff = sd.main.GetAsInt("diff");
    }

    public void OnCPComplete(CPScript cp)
    {
        // All three must match. With num 3, for example, the third matching win brings progress to
        // 3 and completes the achievement.
        if (cp.cp_logic.sd_chapter.name == cp_name &&
            cp.diff_ind == diff &&
            cp.heroData.sd_hero.name == this.sd.hero
            ) {
            save_data.progress ++;
            CheckAndComplete();
        }

    }

    public override void BindEvent() {
        base.BindEvent();
        SingletonCMN<GlobalEvent>.self.CP_WIN += OnCPComplete;
    }

    public override void UnBindEvent() {
        base.UnBindEvent();
        SingletonCMN<GlobalEvent>.self.CP_WIN -= OnCPComplete;
    }
}
