/*
 * Gives reward nodes a hero detector. It is created at the node's world position with the range
 * and effect taken from node data (range 4 by default), updated every frame, and released and
 * cleared on completion. The null checks cover subclasses that release the detector early.
 */
using UnityEngine;

public class Node_Reward_Detector : Node_Reward
{
    protected HeroMenuDetector hero_menu_detector;


    public override void OnPrepare()
    {
        base.OnPrepare();
        float detect_range = sd_node.main.GetAsFloat("detect_range", 4f);
        string detect_vfx = sd_node.main.GetAsString("detect_vfx", "");
        hero_menu_detector = new HeroMenuDetector(STG.toWP(pos), detect_range, detect_vfx);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        hero_menu_detector?.Update();
    }

    public override void OnRewardNodeComplete(STG_Unit u)
    {
        base.OnRewardNodeComplete(u);
        hero_menu_detector?.Release();
        hero_menu_detector = null;
    }
}
