using UnityEngine;


/*
 * 
 * effect "CMD_Price_Change_Level"
 *      value 0.5
 * end
 * 
 */
public class Effect_CMD_Price_Change_Level : CmdEffect {

    private SuperMod<float> mod_metal_change;

    public override void LevelStart()
    {
        base.LevelStart();
        mod_metal_change = cmd.cost_metal.CreateMod(ModAction.MUL,
            cmd.GetSavableValue("PRICE_CHANGE_AFTER_LEVEL", 0), mods);
    }

    public override void LevelEnd()
    {
        base.LevelEnd();

        if (STG.level_data.cpscript.state != STG_CP_STATE.LEVEL_WIN)
            return;

        float value = sd.main.GetAsFloat("value");

        // Compounds only on a win: saved 0.5 with value 0.5 gives 1.5 × 1.5 = 2.25, saved as offset 1.25.
        cmd.SetSavableValue("PRICE_CHANGE_AFTER_LEVEL", (mod_metal_change.mod_value + 1) * (1 + value) - 1);
    }
}
