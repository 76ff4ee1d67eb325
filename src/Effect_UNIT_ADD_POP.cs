/*
 * Raises the global population cap by the configured value, or by the target command's buff_level
 * when present, and shows the increase over the target.
 */
using UnityEngine;

//给STG提供人口支援
public class Effect_UNIT_ADD_POP : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        int value = sd.main.GetAsInt("value", 0);

        //指挥模块兼容
        if(target.cmd != null && target.cmd.HasValue("buff_level"))
        {
            // The command's float is truncated toward zero, so a buff_level of 3.7 adds 3.
            value = (int)target.cmd.Get<float>("buff_level").value;
        }

        STG.self.max_pop.CreateMod(ModAction.ADD, value, mods);

        FloatText.CreateFloatText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "pop_max") + "+" +
                Mathf.RoundToInt(value), target.GetBodyHead(), 0.8f);
    }
}
