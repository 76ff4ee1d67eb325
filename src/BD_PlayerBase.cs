/*
 * Core unit for the player base. It gains 50 extra attraction, and one-off damage points the event
 * camera at the base and shows a localized warning at most once every five seconds.
 */
using UnityEngine;

public class BD_PlayerBase:CoreUnit
{
    public override void InitData()
    {
        base.InitData();
        unit_data.extra_attract.CreateMod(ModAction.ADD,50,null);
    }
    /// <summary>
    /// Starting at -1 means the first warning needs Time.time above 4. After that, hits within five
    /// seconds of the last warning show nothing.
    /// </summary>
    float last_warn_time=-1;
    public override bool OnDam(float finalDamange, bool persistent, WeaponData atk_wpdata, STG_Unit attacker)
    {
        if (!persistent)
        {
            if (Time.time>last_warn_time+5)
            {
                last_warn_time=Time.time;
                STG.self.event_cam.Show(STG.self.player_base_pos);
                STG.self.ui.imp_note.Show(
                    SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG","name_player_base"),
                    SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG","hint_player_base_damage")
                );
            }
        }
        return base.OnDam(finalDamange,persistent,atk_wpdata,attacker);
    }
    public override void OnGameUpdate()
    {
        base.OnGameUpdate();
        if (ani)
        {
            ani.SetProducing(false);
        }
    }
}
