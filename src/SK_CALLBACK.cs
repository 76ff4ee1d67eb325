/*
 * On trigger, passes the skill's configured name and the target position to the level data.
 */
using UnityEngine;

public class SK_CALLBACK : Skill
{
    public override void Trigger(Vector3 wpos)
    {
        base.Trigger(wpos);
        var name = sd_skill.main.GetAsString("name");

        STG.level_data.OnSkillCallBack(name, wpos);

    }
}
