/*
 * Builds a reward node that opens a hero menu when a hero enters the detector range and closes it
 * when the hero leaves. BuyReward completes the reward with the node's unit. CloseDetector closes
 * the menu and releases the detector without completing the reward.
 */
using UnityEngine;

public class Node_Reward_Buy : Node_Reward_Detector, INode_HeroMenu
{
    HeroMenu menu;

    public override void OnPrepare()
    {
        base.OnPrepare();
        hero_menu_detector.EVENT_HERO_IN += OpenMenu;
        hero_menu_detector.EVENT_HERO_OUT += CloseMenu;
        menu = new HeroMenu(this);
        str_success = GlobalLocalization.self.GetLocalizedString(XUI.STG, "text_reward_tech_buy");
        str_failure = GlobalLocalization.self.GetLocalizedString(XUI.STG, "text_reward_tech_close");
    }

    public void OpenMenu()
    {
        STG.self.ui.OpenHeroMenu(menu);
    }

    public void CloseMenu()
    {
        STG.self.ui.CloseHeroMenu();
    }

    public override void OnRewardNodeComplete(STG_Unit u)
    {
        // The menu is closed before base completion, which also releases the detector.
        CloseMenu();
        base.OnRewardNodeComplete(u);
    }

    public void BuyReward()
    {
        OnRewardNodeComplete(this.stgu);
    }

    public void CloseDetector()
    {
        CloseMenu();
        hero_menu_detector?.Release();
        hero_menu_detector = null;
    }
}
