/*
 * Before the host unit deals damage, multiplies that damage by 1 + dam_mul_add when the victim
 * carries the effect named by the effect data's main value.
 */
using UnityEngine;

public class Effect_UNIT_DamMulWithEffect : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        //计算伤害时进行判断
        target.EVENT_CAUSE_DAMAGE_BEFORE += OnEVENT_READY_ATTACK;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_CAUSE_DAMAGE_BEFORE -= OnEVENT_READY_ATTACK;
    }

    void OnEVENT_READY_ATTACK(ref STG_Unit victim, ref float dam)
    {
        string eff_name = sd.main.ObjValueAsString();
        SD_Effect target_effect = SDBase<SD_Effect>.dic[eff_name];
        //加伤害
        float dam_mul_add = sd.main.GetAsFloat("dam_mul_add", 0);
        if (victim.effect_host.GetEffect(target_effect) != null)
        {
            // For example, a dam_mul_add of 0.5 turns 100 damage into 150. The key defaults to 0,
            // which leaves damage unchanged.
            dam = dam * (1 + dam_mul_add);
            Debug.Log("发现目标有"+target_effect.name);
        }
    }

}
