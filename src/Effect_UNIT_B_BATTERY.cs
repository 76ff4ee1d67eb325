/*
 * Stores charge while global energy is full and pays it back one energy at a time once energy
 * drops, showing the charge on the target's special bar.
 */
using UnityEngine;

/// <summary>
/// 进度条+提示，能源满时充能，能源有空间且充能不少于1时转化为一点能源
/// </summary>
public class Effect_UNIT_B_BATTERY : UnitEffect
{
    private float charge;
    private float max_charge;
    private float charge_rate; //加载速率，float

    public override void OnStart()
    {
        base.OnStart();
        charge = 0;
        max_charge = sd.main.GetAsFloat("max", 0);
        charge_rate = sd.main.GetAsFloat("rate", 0);
        target.sp_value_max = max_charge;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // Set before this update's change, so the bar trails the charge by one update.
        target.sp_value = charge;
        if (STG.self.eng >= STG.self.max_eng.value)
        {
            charge += STG.game_delta_time * charge_rate;
            if (charge > max_charge)
            {
                charge = max_charge;
            }
        }
        // At most one energy is paid per update, and only with at least 1 of room, so the cap is
        // never passed: cap 10 with 9.2 energy pays nothing.
        if (STG.self.eng <= STG.self.max_eng.value - 1 && charge >= 1)
        {
            STG.self.GetFloatText().Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "eng") + "+1",
                    target.GetBodyCenter() + Random.insideUnitCircle * 0.3f, 0.8f);
            STG.self.eng += 1;
            charge -= 1;
        }
    }
}
