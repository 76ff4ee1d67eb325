/*
 * Adds the configured def value as an ADD mod to the target's defense.
 */
using UnityEngine;

/*
effect "Halo_Buff_DEF"
    def 0.1
end
*/
public class Effect_Halo_Buff_DEF : Effect_UNIT_Buff_Client
{
    public override void OnStart()
    {
        base.OnStart();
        float def = sd.main.GetAsFloat("def");
        target.unit_data.def.CreateMod(ModAction.ADD, def, mods);
    }
}
