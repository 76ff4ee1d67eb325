/*
 * Grants metal and energy, reading the amounts from po on each call. An amount of -1 takes the
 * target command's cost. The random spread applies the same factor to both amounts, the command's
 * skill level scales them, and the result appears as floating text at the target or at tar_pos.
 */
using System;
using UnityEngine;
using UnityEngine.Video;

public class WeaponActionGEN_RES : WeaponAction
{


    public override void Call()
    {
        base.Call();
        float metal = po.GetAsFloat("metal");
        float eng = po.GetAsFloat("eng");
        float random = po.GetAsFloat("random");
		if (metal == -1 && target.cmd != null) {
			metal = target.cmd.cost_metal.value;
		}
		if (eng == -1 && target.cmd != null) {
			eng = target.cmd.cost_eng.value;
		}
		if (random > 0)
		{
			// For example, random 0.2 gives a shared factor between 0.8 and 1.2.
			float temp = UnityEngine.Random.Range(-random, random);
			metal *= 1 + temp;
			eng *=  1 + temp;
		}
        if (wp_data != null && wp_data.cmd!=null)
        {
            // For example, skill_level 0.5 multiplies both amounts by 1.5.
            metal *= (1+ wp_data.cmd.skill_level.value);
            eng *= (1 + wp_data.cmd.skill_level.value);
        }

        STG.self.metal += metal;
        STG.self.eng += eng;


        STG.self.GetFloatText().Show(
            ConstData.ToStrColor(metal, 0, eng, 0),
            target ? target.transform.position : tar_pos
            ,0.8f
            );
    }
}
