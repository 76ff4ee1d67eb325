/*
 * Chains another command's cast onto this command's skill casts. On each cast, the target command
 * is looked up by key and cast at the same world position.
 */
using UnityEngine;


/*
	effect "CMD_Skill_Trigger_Skill"
		target_skill    "XXX"
	end
 */
public class Effect_CMD_Skill_Trigger_Skill : CmdEffect {
    private string target_skill;

    public override void OnStart()
    {
        base.OnStart();

        target_skill = sd.main.GetAsString("target_skill");

        cmd.EVENT_SKILL_CAST += OnSkillCast;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        cmd.EVENT_SKILL_CAST -= OnSkillCast;
    }

    public void OnSkillCast(Vector2 pos)
    {
        // The lookup happens at cast time, so a target missing from dic_cmd does nothing.
        if (STG.self.dic_cmd.TryGetValue(target_skill, out EqCmd skill))
        {
            skill.DoCastCMD(pos);
        }
    }
}
