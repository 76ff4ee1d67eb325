/*
 * Adds a max-HP modifier to the target at start. It multiplies max HP by value when is_percent is
 * set and adds value otherwise, and it registers the modifier in this effect's mods list.
 */
using UnityEngine;

[xc.ExportCSLua]
public class Effect_UNIT_MAX_HP : UnitEffect
{
    private float value;
    private bool is_percent;
    public override void OnStart()
    {
        base.OnStart();
        value = sd.main.GetAsFloat("value");
        is_percent = sd.main.GetAsBool("is_percent");
        if(is_percent)
        {
       
            target.unit_data.max_hp.CreateMod(ModAction.MUL, value,this.mods);
        }
        else
        {

            target.unit_data.max_hp.CreateMod(ModAction.ADD, value ,this.mods);
        }
    }
}
