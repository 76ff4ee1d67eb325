/*
 * Raises the target's attack by "each_add" for every registered unit of its command beyond one,
 * recomputed every update.
 */
using UnityEngine;

public class Effect_UNIT_NUM_EFFECT : UnitEffect
{
    SuperMod<float> mod;
    float each_add;
    float range;
    public override void OnStart()
    {
        base.OnStart();
        each_add = sd.main.GetAsFloat("each_add", 0);
        range = sd.main.GetAsFloat("range", -1);
        mod = target.unit_data.atk.CreateMod(ModAction.ADD, 0, mods);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // With a range, units within it are counted and one share is subtracted: 3 units in range
        // with each_add 2 give 4.
        if (range != -1)
        {
            mod.mod_value = -each_add;
            foreach (var u in target.cmd.reg_units)
            {
                if (Vector2.Distance(u.transform.position, target.transform.position) <= range)
                {
                    mod.mod_value += each_add;
                }
            }
        }
        else
        {
            // Without a range, every registered unit counts: 4 units with each_add 2 give 6.
            mod.mod_value = (target.cmd.reg_units.Count - 1) * each_add;
        }
        mod.cv.dirty = true;
    }
}
