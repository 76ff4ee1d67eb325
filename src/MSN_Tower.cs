/*
 * Tower that gains one charge per OnSecond call and, on reaching super_load_max (30), resets and
 * fires the MSN_TOWER_SUPER weapon from its position.
 */
using DG.Tweening;
using UnityEngine;

public class MSN_Tower : STG_Unit
{
    public float super_load;
    public float super_load_max = 30f;

    protected override void OnSecond()
    {
        base.OnSecond();
        super_load++;
        if (super_load >= super_load_max) //可以投放超武了
        {
            super_load = 0;
            DoSuperWeapon();
        }
    }

    void DoSuperWeapon()
    {
        STG_Unit target_u = null;
        // Targets the first unit in the command list, falling back to the player base when that
        // list is empty.
        if (STG.self.command.units.Count > 0)
        {
            target_u = STG.self.command.units[0];
        }
        else
        {
            target_u = STG.level_data.player_base;
        }

        SDBase<SD_Weapon>.dic["MSN_TOWER_SUPER"].Trigger(this, target_u, transform.position, null);
    }

}
