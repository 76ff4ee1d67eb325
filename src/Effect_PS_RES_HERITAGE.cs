/*
 * At level end, 5% of the current metal is saved in cmd under "RES_HERITAGE". At the next
 * LevelStart a coroutine adds the saved amount to metal and shows a floating text at the player
 * base.
 */
using System.Collections;
using UnityEngine;

//余留资源加成
public class Effect_PS_RES_HERITAGE : CmdEffect
{
    public override void LevelStart()
    {
        base.LevelStart();
        StartCoroutine(proc_Start());
    }

    IEnumerator proc_Start()
    {
        yield return 5f;
        // Reads 0 when nothing has been saved yet.
        float new_metal = cmd.GetSavableValue("RES_HERITAGE",0f);

        STG.self.metal += new_metal;
        FloatText.CreateFloatText(ConstData.Wrap_Metal(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG", "metal", true) + "+" + new_metal.ToString()), STG.self.player_base_pos,0.8f);
        Debug.Log("Effect_PS_RES_HERITAGE load" + new_metal.ToString());
    }

    public override void LevelEnd()
    {
        base.LevelEnd();
        // For example, 2000 metal left at level end saves 100 for the next level.
        float new_metal = STG.self.metal * 0.05f;
        cmd.SetSavableValue("RES_HERITAGE", new_metal);
        Debug.Log("Effect_PS_RES_HERITAGE save"+ new_metal.ToString());
    }
}
