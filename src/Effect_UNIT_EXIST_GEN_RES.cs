/*
 * While the unit exists, it produces metal or energy every "res_interval" seconds. The amount and
 * interval come from the unit's command when it defines them, otherwise from the effect's data.
 */
using UnityEngine;

public class Effect_UNIT_EXIST_GEN_RES : UnitEffect
{
    string res_type;
    float value;
    float interval;
    float timer;
    public override void OnStart()
    {
        base.OnStart();
        res_type = sd.main.GetAsString("res_type", "");
        // Command values take precedence over the effect's data, checked separately for amount and
        // interval.
        if (target.cmd != null && target.cmd.HasValue("res_value"))
        {
            value = target.cmd.Get<float>("res_value").value;
        }
        else
        {
            value = sd.main.GetAsFloat("res_value", 0);
        }

        if (target.cmd != null && target.cmd.HasValue("res_interval"))
        {
            interval = target.cmd.Get<float>("res_interval").value;
        }
        else
        {
            interval = sd.main.GetAsFloat("res_interval", 0);
        }

        // Metal income rises by the value on start and falls by the same value on end; energy
        // leaves income unchanged.
        if (res_type == "metal")
        {
            STG.self.metal_income += value;
        }
    }
    public override void OnEnd()
    {
        base.OnEnd();
        if (res_type == "metal")
        {
            STG.self.metal_income -= value;
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        timer += STG.game_delta_time;
        // With interval 0 it pays on every update with positive time. Example: value 5 and
        // interval 2 give 5 metal every 2 seconds, with the overshoot carried over.
        if (timer > interval)
        {
            timer -= interval;
            if (res_type == "metal")
            {
                STG.self.metal += value;
                STG.self.GetFloatText().Show(ConstData.Wrap_Metal("+" + value.ToString()), target.transform.position,0.8f);
            }
            else if (res_type == "eng")
            {
                STG.self.eng += value;
                // Energy is capped at its maximum, and metal has no cap here. Any other resource
                // type produces nothing.
                if (STG.self.eng > STG.self.max_eng.value) STG.self.eng = STG.self.max_eng.value;
                STG.self.GetFloatText().Show(ConstData.Wrap_Eng("+" + value.ToString()), target.transform.position,0.8f);
            }
        }

    }
}
