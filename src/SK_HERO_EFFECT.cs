/*
 * Skill that puts the configured effect on the hero unit for the command's effect_time and
 * announces it through the global command-effect event. It then plays a cast effect using the
 * skill_icon key, or the skill name when that key is absent.
 */
using UnityEngine;
public class SK_HERO_EFFECT : Skill
{
    public override void Trigger(Vector3 wpos)
    {
        base.Trigger(wpos);

        //單位死掉的話就不生成了
        if (STG.self.hero_unit == null)
        {
            return;
        }

        float time = cmd.Get<float>("effect_time").value;
        string effect = sd_skill.main.GetAsString("effect", "");
        SD_Effect sd_effect = SD_Effect.dic[effect];
        UnitEffect unit_effect = STG.self.hero_unit.effect_host.AddUnitEffect_NEW(sd_effect, null, 1, time, false, cmd);

        GlobalEvent.self.EVENT_CMD_EFFECT?.Invoke(cmd, STG.self.hero_unit, unit_effect);

        string icon = sd_skill.name;
        if (sd_skill.main.Has("skill_icon"))
        {
            icon = sd_skill.main.GetAsString("skill_icon", "");
        }
        VEffect_GeneralSkillCast.CreateVEffect_GeneralSkillCast(wpos, IconDic.self.Get("cmd", icon));
    }
}
