/*
 * Generates metal while the effect lasts. One metal is granted every time seconds with a floating
 * text, and the matching rate is added to metal_income at start and removed at end.
 */
using UnityEngine;

/*
effect "Halo_Buff_RES"
    time 5
end
*/
public class Effect_Halo_Buff_RES : Effect_UNIT_Buff_Client {

    private float res_gen_time;
    private float  timer;
    public override void OnStart()
    {
        base.OnStart();
        res_gen_time = sd.main.GetAsFloat("time");

        // time 5 adds 0.2 to the displayed income. The same amount is subtracted in OnEnd, so
        // res_gen_time must not change in between.
        STG.self.metal_income += (1f / res_gen_time);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        timer += STG.game_delta_time;

        if (timer > res_gen_time)
        {
            // Subtracting instead of resetting carries the leftover time into the next period.
            timer -= res_gen_time;

            STG.self.metal += 1;
            FloatText.CreateFloatText(ConstData.Wrap_Metal("+1"), target.GetBodyHead(), 0.8f);
        }
    }

    public override void OnEnd()
    {
        base.OnEnd();

        STG.self.metal_income -= (1f / res_gen_time);
        
    }
}
