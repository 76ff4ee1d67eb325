/*
 * Each unit attack reported by the owning command adds one metal and floats a colored "+1" label
 * over the attacked unit.
 */
using UnityEngine;

public class CmdEffect_GEN_RES_ON_ATTACK : CmdEffect
{
    public override void OnStart()
    {
        base.OnStart();
        cmd.EVENT_UNIT_ATTACK += OnUnitAttack;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        cmd.EVENT_UNIT_ATTACK -= OnUnitAttack;
    }

    public void OnUnitAttack(STG_Unit target)
    {
        STG.self.metal += 1;

        string str = string.Format("<color=#F99223FF>+{0}</color>", 1);
        // A random offset of up to 0.5 units keeps repeated labels from stacking on one spot.
        STG.self.GetFloatText().Show(
            str,
            target.GetBodyCenter() + Random.insideUnitCircle * 0.5f,
            0.8f);
    }

}
