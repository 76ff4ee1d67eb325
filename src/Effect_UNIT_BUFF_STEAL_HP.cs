/*
 * Raises the target's hp steal by the integer "layer" value through an ADD mod.
 */
using UnityEngine;

public class Effect_UNIT_BUFF_STEAL_HP : Effect_UNIT_Buff_Client
{
    public override void OnStart()
    {
        base.OnStart();
        var add = sd.main.GetAsInt("layer", 0);
        target.unit_data.steal_hp.CreateMod(ModAction.ADD, add, mods);
    }
}
