/*
 * Raises the global energy cap by the configured value and shows the increase as floating text
 * over the target.
 */
using UnityEngine;

//给STG提供能源支援
public class Effect_UNIT_ADD_ENG : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();

        int value = sd.main.GetAsInt("value", 0);
        STG.self.max_eng.CreateMod(ModAction.ADD, value, mods);
        // The current energy rises too, so the new headroom arrives already filled.
        STG.self.eng += value;
        FloatText.CreateFloatText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "eng_max") + "+" +
                Mathf.RoundToInt(value), target.GetBodyHead(), 0.8f);
    }
}
