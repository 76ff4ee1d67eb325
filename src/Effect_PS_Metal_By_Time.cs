/*
 * Keeps an ADD mod on cmd's "loan_num" equal to played_time times num, set again on every update.
 * For example, 30 seconds at num 50 makes the mod 1500.
 */
using UnityEngine;
//随时间增加开支，每秒增加50材料，每增加50额外扣除200
public class Effect_PS_Metal_By_Time : CmdEffect
{
    float num;
    SuperMod<float> cost_mod;
    public override void OnStart()
    {
        base.OnStart();
        num = sd.main.GetAsFloat("num");
        cost_mod = cmd.Get<float>("loan_num").CreateMod(ModAction.ADD, 0);
    }


    public override void OnUpdate()
    {
        base.OnUpdate();
        cost_mod.SetValue(STG.self.played_time * num);
    }
}
