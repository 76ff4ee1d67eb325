/*
 * Raises the global ammo production and ammo cap by config amounts through mods kept in this
 * effect's list, then floats the localized cap increase over the target.
 */
using UnityEngine;

//给STG提供弹药支援
public class Effect_UNIT_ADD_AMMO : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();

        float add_produce = sd.main.GetAsFloat("add_produce", 0);
        float add_max = sd.main.GetAsInt("add_max", 0);
        STG.self.ammo_produce.CreateMod(ModAction.ADD, add_produce, mods);
        STG.self.ammo_max.CreateMod(ModAction.ADD, add_max, mods);
        FloatText.CreateFloatText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "ammo_max") + "+" +
                Mathf.RoundToInt(add_max), target.GetBodyHead(), 0.8f); ;
    }
}
