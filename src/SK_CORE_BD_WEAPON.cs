/*
 * Fires the skill's weapon at the player base position, ignoring the position it was triggered at.
 */
using UnityEngine;

public class SK_CORE_BD_WEAPON : Skill
{

    public override void Trigger(Vector3 wpos)//在特定位置Cast武器
    {
        base.Trigger(wpos);

        SDBase<SD_Weapon>.dic[sd_skill.weapon].TriggerAt(null, STG.self.player_base_pos, 1f, null);
    }
}
