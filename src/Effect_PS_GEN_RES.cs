/*
 * While cmd is activated, per_value is added to metal_income. Once per second of game time,
 * per_value is also added straight to metal and the command's button pulses. Deactivate takes the
 * income back off.
 */
using UnityEngine;

public class Effect_PS_GEN_RES:CmdEffect
{
    float per_value;
    float dance_timer;
    public override void Activate()
    {
        base.Activate();
        per_value = sd.main.GetAsFloat("per");
        STG.self.metal_income += per_value;
        dance_timer = 0;

    }
    public override void Deactivate()
    {
        base.Deactivate();
        STG.self.metal_income -= per_value;
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (!cmd.activated)
            return;

        dance_timer += STG.game_delta_time;
        if (dance_timer > 1.0f)
        {
            // Resetting to zero drops the overshoot, so the payouts come a little more than a
            // second apart.
            dance_timer = 0;
            STG.self.metal += per_value;
            STG.self.ui.btnAction.DanceScale(cmd);
        }
    }
}
