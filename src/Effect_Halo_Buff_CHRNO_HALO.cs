/*
 * Raises the target's evade chance and, when buff_level_B is positive, heals it after each evade.
 * Both values come from the linked command rather than this effect's own config.
 */
using UnityEngine;

/*
effect "Halo_Buff_CHRNO_HALO"
    buff_level 0.5    玩家闪避概率增加【N%】
    buff_level_B   2  玩家发生闪避后，回复【N点】生命
end
*/
public class Effect_Halo_Buff_CHRNO_HALO : Effect_UNIT_Buff_Client
{
    float buff_level_B;
    public override void OnStart()
    {
        base.OnStart();
        float buff_level = link_cmd.Get<float>("buff_level").value;
        buff_level_B = link_cmd.Get<float>("buff_level_B").value;

        target.unit_data.evade.CreateMod(ModAction.ADD, buff_level, mods);

        // Subscription and unsubscription both test buff_level_B > 0, so they stay paired only if
        // the value is unchanged between start and end.
        if (buff_level_B > 0)
        {
            target.EVENT_Evade += OnEvade;
        }
            


    }

    public override void OnEnd()
    {
        base.OnEnd();
        if (buff_level_B > 0)
        {
            target.EVENT_Evade -= OnEvade;
        }
    }

    public void OnEvade()
    {
        // The heal lowers reduced_hp and clamps it at zero: reduced_hp 1 with buff_level_B 2 gives
        // -1, which becomes 0.
        target.reduced_hp -= buff_level_B;
        if(target.reduced_hp < 0)
        {
            target.reduced_hp = 0;
        }

        VEffect.CreateAtUnit("U_BUFF_HEAL", target, true, 0, -1);
    }
}
