/*
 * Skill that summons one player unit on first use and, while that unit lives, turns later uses
 * into orders for it. With use_warp set it warps the unit to the point and resets its guard
 * position; otherwise it moves the unit there. The command's metal and energy costs switch to the
 * control prices while the unit exists, and back to the command data's costs when it dies.
 */
using UnityEngine;

public class SK_SMN_OR_CONTROL : Skill
{
    private STG_Unit control_unit;
    private float control_metal;
    private float control_eng;
    private bool use_warp;

    public override void OnLevelStart()
    {
        base.OnLevelStart();
        control_metal = sd_skill.main.GetAsFloat("control_metal", 0);
        control_eng = sd_skill.main.GetAsFloat("control_eng", 0);
        use_warp = sd_skill.main.GetAsBool("use_warp", false);
    }

    public override void Trigger(Vector3 wpos)
    {
        base.Trigger(wpos);

        if (sd_skill.main.Has("vfx"))
        {
            VEffect.CreateAtPos(sd_skill.main.GetAsString("vfx", ""), wpos, sd_skill.mark_size);
        }

        if (control_unit == null || control_unit.dead)
        {
            control_unit = STG_Unit.CreateUnitAsSMN(cmd, Fraction.PLAYER, wpos);
            // The die handler is attached once per summon and detached inside the handler, so a
            // resummon does not stack handlers.
            control_unit.EVENT_Die += OnControlUnitDie;
            OnControlUnitSmn();
        }
        else
        {
            if (use_warp)
            {
                control_unit.move.WarpTo(wpos);
                // The guard position is read back after the warp, so it matches where the unit
                // landed.
                control_unit.unit_ai.guard_pos = control_unit.transform.position;
                control_unit.unit_ai.Interupt();
            }
            else
            {
                control_unit.move.MoveTo(wpos);
            }
        }
    }

    public void OnControlUnitSmn()
    {
        cmd.cost_metal.SetDefaultValue(control_metal);
        cmd.cost_eng.SetDefaultValue(control_eng);
    }

    public void OnControlUnitDie(STG_Unit u)
    {
        control_unit.EVENT_Die -= OnControlUnitDie;
        cmd.cost_metal.SetDefaultValue(cmd.sd.metal_cost);
        cmd.cost_eng.SetDefaultValue(cmd.sd.eng_cost);
    }
}
