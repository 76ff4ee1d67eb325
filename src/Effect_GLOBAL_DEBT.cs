/*
 * Models a debt paid per second. StartAsDebt sets the rate and lowers metal income by it, each
 * game second deducts the rate from metal, and ending the effect restores the income.
 */
using UnityEngine;

public class Effect_GLOBAL_DEBT : Effect
{
    float pay_per_scond;
    public override void OnStart()
    {
        base.OnStart();
    }

    public void StartAsDebt(float _pay_per_scond)
    {
        pay_per_scond = _pay_per_scond;
        STG.self.metal_income -= pay_per_scond;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        STG.self.metal_income += pay_per_scond;
    }
    float timer = 0;
    public override void OnUpdate()
    {
        base.OnUpdate();
        timer += STG.game_delta_time;
        if(timer > 1)
        {
            timer -= 1;
            STG.self.metal -= pay_per_scond;
        }
    }
}
