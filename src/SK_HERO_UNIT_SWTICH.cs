/*
 * Toggles the hero unit between its command's main unit form and the command's summoned-unit form,
 * passing AddEffect as the callback to each transform.
 */
using UnityEngine;

public class SK_HERO_UNIT_SWTICH : Skill
{
    public override void OnLevelStart()
    {
        base.OnLevelStart();

    }
    public override void Trigger(Vector3 wpos)
    {
        base.Trigger(wpos);

        if (STG.self.hero_unit == null)
        {
            return;
        }

        // Matching the main unit's data means the hero is in its normal form, so it switches to
        // the summoned form; otherwise it reverts.
        if (STG.self.hero_unit.sd == STG.self.hero_unit.cmd.unit_main.sd)
        {
            STG.self.hero_unit.TransformAsCMD_SMN_Unit(cmd, AddEffect);
        }
        else
        {
            STG.self.hero_unit.Transform(null, STG.self.hero_unit.cmd, AddEffect);
        }
    }

    public void AddEffect()
    {
        if (sd_skill.main.Has("effect"))
        {
            var effect_name = sd_skill.main.GetAsString("effect");

            // The duration comes from the command's effect_time when positive, else from the
            // skill's time. An effect_time of 0 falls back to it, and a missing time leaves -1.
            var time = -1f;

            if (cmd.HasValue("effect_time"))
            {
                time = cmd.Get<float>("effect_time").value;
            }

            if (time <= 0f)
            {
                time = sd_skill.main.GetAsFloat("time", -1f);
            }

            STG.self.hero_unit.effect_host.AddUnitEffect_NEW(SDBase<SD_Effect>.dic[effect_name], null, 1, time,
                false, cmd);
        }
    }
}
