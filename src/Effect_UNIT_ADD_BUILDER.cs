/*
 * Adds the configured value to the global builder count through a mod in this effect's list and
 * floats the localized increase over the target.
 */
using UnityEngine;

//给STG提供builder支援
public class Effect_UNIT_ADD_BUILDER : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        int value = sd.main.GetAsInt("value", 0);
        STG.self.builders.CreateMod(ModAction.ADD, value, mods);

        FloatText.CreateFloatText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "builder_max") + "+" +
                Mathf.RoundToInt(value), target.GetBodyHead(), 0.8f);
    }
}
