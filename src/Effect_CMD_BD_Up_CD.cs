/*
 * Speeds up the command's charger in proportion to idle builders. A MUL mod on the charger's
 * cd_rate is created once at start and retuned every frame from the builders not in use. With 5
 * builders, 3 in use and up_value 0.1, the mod becomes 0.2.
 */
using UnityEngine;

/*
 * effect "CMD_BD_Up_CD"
 *      up_value 0.1
 * end
 * 
 */


public class Effect_CMD_BD_Up_CD : CmdEffect {
    private float up_value;
    private SuperMod<float> cd_mod;

    public override void OnStart()
    {
        base.OnStart();
        up_value = sd.main.GetAsFloat("up_value");

        cd_mod = cmd.charger.cd_rate.CreateMod(ModAction.MUL, up_value, mods);
    }


    public override void OnUpdate()
    {
        base.OnUpdate();
        // Free builders are total builders minus those currently in use.
        float bw_left = STG.self.builders.value - STG.self.total_bd_bw_in_use;
        if (bw_left != cd_mod.mod_value)
            cd_mod.SetValue(bw_left * up_value);

    }

}
