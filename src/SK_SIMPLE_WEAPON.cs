/*
 * Casts the skill's weapon at the target, or at the hero's position when from_hero is set.
 */
using UnityEngine;

public class SK_SIMPLE_WEAPON : Skill
{
    public override void Trigger(Vector3 wpos)//在特定位置Cast武器
    {
        base.Trigger(wpos);

        var from_hero = sd_skill.main.GetAsBool("from_hero");

        // A from_hero value on the command overrides the one in the skill data.
        if (cmd.HasValue("from_hero"))
        {
            from_hero = cmd.Get<bool>("from_hero").value;
        }

        if(from_hero)
        {
            // With from_hero on and no hero present, nothing happens, not even the visual effect.
            if (STG.self.hero_unit == null)
            {
                return;
            }
            wpos = STG.self.hero_unit.transform.position;
        }

        if (sd_skill.main.Has("veffect"))
        {
            VEffect.CreateAtPos(sd_skill.main.GetAsString("veffect"), wpos);
        }

        CastWeapon(wpos);
    }
}
