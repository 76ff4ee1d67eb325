/*
 * Toggles every unit of a named command between its main unit form and the summoned form. It also
 * hooks unit creation so that new units spawn in whichever form is current.
 */
using UnityEngine;

public class SK_UNIT_SWTICH : Skill
{
    bool switched_to_alt;
    bool station;
    string vfx;
    EqCmd eq_mother;
    public override void OnLevelStart()
    {
        base.OnLevelStart();

        if(!STG.self.dic_cmd.TryGetValue(sd_skill.main.GetAsString("cmd"), out eq_mother))
        {
            Debug.LogError("目标指令不存在");
        }

        // New units are converted to match the form the existing ones are in, read from
        // switched_to_alt.
        eq_mother.EVENT_UNIT_CREATE += (unit) =>
        {
            if (!switched_to_alt)
            {
                unit.Transform(eq_mother.unit_main.sd, eq_mother, null);
            }
            else
            {
                unit.TransformAsCMD_SMN_Unit(eq_mother, null);
            }
        };
        station = sd_skill.main.GetAsBool("station");

        vfx = sd_skill.main.GetAsString("veffect");
    }

    public override void Trigger(Vector3 wpos)
    {
        base.Trigger(wpos);

        foreach (var unit in eq_mother.reg_units)
        {
            if (!switched_to_alt)
            {
                unit.TransformAsCMD_SMN_Unit(eq_mother, null);
            }
            else
            {
                unit.Transform(eq_mother.unit_main.sd, eq_mother, null);
            }

            // Optional stationing and a per-unit visual effect follow each switch.
            if(station)
            {
                unit.SetAsStationed(0f);
            }

            if (!string.IsNullOrEmpty(vfx))
            {
                VEffect.CreateAtPos(vfx, unit.transform.position);
            }
        }

        // Flipped after the loop, so every unit in it saw the same previous state.
        switched_to_alt = !switched_to_alt;
    }
}
