/*
 * Turns part of each incoming hit into a drain on global energy or metal, chosen by res, shrinking
 * the damage the target takes by whatever the pool covers. The linked command's buff_level
 * replaces the configured rate.
 */
using RTSTools;
using UnityEngine;

public class Effect_UNIT_HURT_TO_RES : UnitEffect
{
    public string res;
    public float rate;
    private float counter;

    public override void OnStart()
    {
        base.OnStart();
        rate = sd.main.GetAsFloat("rate", 0f);
        res = sd.main.GetAsString("res", "ENG");
        target.EVENT_HURT_BEFORE += OnDam; //处理待受伤害
        if(link_cmd != null && link_cmd.HasValue("buff_level"))
        {
            rate = link_cmd.Get<float>("buff_level").value;
        }
    }

    public void OnDam(ref STG_Unit arg0, ref STG_Unit unit, ref float damage)
    {
        // Returning here also avoids dividing by zero below.
        if (rate == 0f)
        {
            return;
        }
        float remain_damage = damage * rate;
        switch (res)
        {
            case "ENG":
                if(STG.self.eng >= remain_damage)
                {
                    STG.self.eng -= remain_damage;
                    remain_damage = 0;
                }
                else
                {
                    remain_damage -= STG.self.eng;
                    STG.self.eng = 0;
                }
                break;
            case "METAL":
                if(STG.self.metal >= remain_damage)
                {
                    STG.self.metal -= remain_damage;
                    remain_damage = 0;
                }
                else
                {
                    remain_damage -= STG.self.metal;
                    STG.self.metal = 0;
                }
                break;
        }
        // Converts the uncovered part back to damage: damage 100, rate 0.5 and 30 energy leave 20
        // uncovered, so the target takes 40; a res other than ENG or METAL leaves damage
        // unchanged.
        damage = remain_damage / rate;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_HURT_BEFORE -= OnDam;
    }
}
