/*
 * Grants an immediate metal loan and starts a DEBT effect that repays it with interest over the
 * loan time.
 */
using UnityEngine;

public class SK_LOAN : Skill
{
    public override void Trigger(Vector3 wpos)
    {
        base.Trigger(wpos);

        var loan_num = cmd.Get<float>("loan_num").value;
        var loan_time = cmd.Get<float>("loan_time").value;
        var loan_rate = cmd.Get<float>("loan_rate").value;

        STG.self.metal += loan_num;

        VEffect.CreateAtPos(sd_skill.main.GetAsString("vfx"), STG.getScreenCenterWP());

        var effect_debt = (Effect_GLOBAL_DEBT)(STG.level_data.cpscript.effect_host.AddEffect(SDBase<SD_Effect>.dic["DEBT"], loan_time));

        // The rate is total repayment divided by duration: 100 metal at 10% over 20 gives 110 / 20
        // = 5.5.
        effect_debt.StartAsDebt(loan_num * (1f+ 0.01f*loan_rate) / loan_time);
    }
}
