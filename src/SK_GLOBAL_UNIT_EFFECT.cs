/*
 * Skill that applies the effect named in its data, for the configured time, to the player-fraction
 * units selected by the range key.
 */
using System.Collections.Generic;

/// <summary>
/// 給予全體友軍身上Add效果
/// </summary>
public class SK_GLOBAL_UNIT_EFFECT : Skill
{
    public override void Trigger(UnityEngine.Vector3 wpos)
    {
        base.Trigger(wpos);

        //獲取設計參數
        string range = sd_skill.main.GetAsString("range", "");
        string effect = sd_skill.main.GetAsString("effect", "");
        float time = sd_skill.main.GetAsFloat("time", 0f);


        //取得影響目標
        List<STG_Unit> lslu = new List<STG_Unit>();
        // Both recognised range keys select every player-fraction unit. Any other key leaves the
        // list empty, so no effect is applied.
        switch (range)
        {
            case "all_player_to_heal":
                foreach (STG_Unit u in STG.self.unit_manager.all.Keys)
                {
                    if (u.fraction == Fraction.PLAYER)
                    {
                        lslu.Add(u);
                    }
                }
                break;
            case "all_player_units":
                foreach (STG_Unit u in STG.self.unit_manager.all.Keys)
                {
                    if (u.fraction == Fraction.PLAYER)
                    {
                        lslu.Add(u);
                    }
                }
                break;
        }

        // The effect lookup happens inside the loop, so an empty list never reads SD_Effect.dic.
        foreach (STG_Unit u in lslu)
        {
            STG.self.AddUnitEffect(SD_Effect.dic[effect], u, null, time);
        }
    }
}
