/*
 * Boss unit that sets its extra_attract default to -400 after base initialization.
 */
using UnityEngine;

public class BOSS_UNIT : STG_Unit
{
    public override void InitData()
    {
        base.InitData();

        unit_data.extra_attract.default_value = -400;
    }
}
