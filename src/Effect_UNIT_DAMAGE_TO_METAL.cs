/*
 * Converts damage the target takes into metal. Damage builds up in maintain, one metal is granted
 * per full per_damage (default 10), and a floating +N text appears when any metal is gained.
 */
using UnityEngine;

public class Effect_UNIT_DAMAGE_TO_METAL : UnitEffect
{
    public float per_damage;
    float maintain;

    public override void OnStart()
    {
        base.OnStart();
        per_damage = sd.main.GetAsFloat("per", 10);
        maintain = 0;
        target.EVENT_HURT_BEFORE += OnUnitDam;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_HURT_BEFORE -= OnUnitDam;
    }

    public void OnUnitDam(ref STG_Unit arg0, ref STG_Unit unit, ref float damage)
    {
        maintain += damage;
        float i = 0;
        // The check is strictly greater. With per 10, a total of 25 gives 2 metal and keeps 5,
        // while exactly 10 gives nothing yet.
        while (maintain > per_damage)
        {
            STG.self.metal += 1;
            i++;
            maintain -= per_damage;
        }
        if (i > 0)
        {
            FloatText.CreateFloatText(ConstData.Wrap_Metal("+" + i), target.GetBodyCenter() + UnityEngine.Random.insideUnitCircle * 0.3f);
        }
    }
}
