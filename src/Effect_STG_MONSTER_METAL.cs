/*
 * On level start, yields, shows the localized monster-metal hint and yields again. It then flies a
 * metal icon from the dialogue box, and the callback sets metal to the configured value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Effect_STG_MONSTER_METAL : Effect
{
    public override void OnStart()
    {
        base.OnStart();
        SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_START += OnLevelStart;
    }

    void OnLevelStart()
    {
        // Unsubscribing inside the handler makes it run only for the first level start after
        // OnStart.
        SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_START -= OnLevelStart;
        StartCoroutine(proc_Start());
    }

    IEnumerator proc_Start()
    {
        yield return 1f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG", "hint_monster_metal"), -1);
        yield return 2f;
        STG.self.ui.fly_icon.DoFlyIcon(new Item(Item.ResType.METAL), STG.self.ui.dialogue.transform.position, () =>
        STG.self.metal = sd.main.GetAsFloat("metal", 0));
    }
}
