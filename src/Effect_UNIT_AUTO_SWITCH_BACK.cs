/*
 * Keeps a unit in a transformed form for a limited time or while upkeep is paid, then transforms
 * it back to its command's main unit. While active, it sets the transform command's energy cost to
 * 0 and charges metal and energy once per second. It also drives the unit's special bar from the
 * time left or from the remaining resources.
 */
using UnityEngine;

public class Effect_UNIT_AUTO_SWITCH_BACK : UnitEffect
{
    public float max_time;
    public float cost_metal;
    public float cost_eng;
    public string cmd_transfrom;
    public override void OnStart()
    {
        base.OnStart();
        // Records the starting duration so the bar can show time left out of it.
        max_time = time_left;

        cost_metal = sd.main.GetAsFloat("cost_metal", 0);
        cost_eng = sd.main.GetAsFloat("cost_eng", 0);
        cmd_transfrom = sd.main.GetAsString("cmd", "");
        if (!string.IsNullOrEmpty(cmd_transfrom))
        {
            EqCmd new_cmd;
            if (STG.self.dic_cmd.TryGetValue(cmd_transfrom, out new_cmd))
            {
                new_cmd.cost_eng.CreateMod(ModAction.SET, 0, mods);
            }
        }
    }
    float timer = 0;
    public override void OnUpdate()
    {
        base.OnUpdate();
        timer -= STG.game_delta_time;
        // The timer starts at 0, so the first update charges upkeep at once, then once per second.
        if (timer <= 0)
        {
            UpdateSec();
        }
        if (cost_metal > 0 || cost_eng > 0)
        {
            float perc1 = 1, perc2 = 1;
            if (cost_metal > 0)
            {
                // Metal is measured against a fixed 50, so 25 metal fills half the bar. The bar
                // shows the lower of the two ratios.
                perc2 = STG.self.metal / 50;
            }
            if (cost_eng > 0)
            {
                perc1 = STG.self.eng / STG.self.max_eng.value;
            }
            target.sp_value_max = 1;
            target.sp_value = Mathf.Min(perc1, perc2);
        }
        else
        {
            target.sp_value_max = max_time;
            target.sp_value = time_left;
        }
        // Once the unit is already back in its main form, the effect marks itself for removal.
        if(target.cmd != null && target.sd == target.cmd.unit_main.sd)
        {
            tobedel = true;
        }
    }
    public void UpdateSec()
    {
        timer += 1;
        // Running short of either resource ends the effect before anything is charged that second.
        if (cost_metal > 0 && STG.self.metal < cost_metal)
        {
            tobedel = true;
            return;
        }
        if (cost_eng > 0 && STG.self.eng < cost_eng)
        {
            tobedel = true;
            return;
        }
        STG.self.metal -= cost_metal;
        STG.self.eng -= cost_eng;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        // Resets the bar max, and transforms back only if the unit is not already in its main
        // form.
        target.sp_value_max = -1;
        if (target.cmd != null && target.sd == target.cmd.unit_main.sd)
        {
            return;
        }
        target.Transform(null,target.cmd);
    }
    public override void OnLayerChange()
    {
        base.OnLayerChange();
        // Gaining a second layer ends the effect.
        if (layer > 1)
        {
            tobedel = true;
        }
    }
}
