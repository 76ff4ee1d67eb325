/*
 * Fires a configured weapon whenever this command casts a skill. The weapon comes from the weapon
 * data table at start. Each cast then triggers it at the cast position, or at the hero's position
 * when from_hero is true.
 */
using UnityEngine;


/*
	effect "CMD_Skill_Trigger_Weapon"
		sd    "XXX"
        from_hero   true
	end
 */
public class Effect_CMD_Skill_Trigger_Weapon : CmdEffect {
    private string sd_weapon;
    private bool from_hero;

    private SD_Weapon sd_wp;

    public override void OnStart()
    {
        base.OnStart();

        sd_weapon = sd.main.GetAsString("sd");
        from_hero = sd.main.GetAsBool("from_hero");

        // sd_wp is assigned only when the sd id names a known weapon, so the id must exist for
        // casts to fire.
        if (SDBase<SD_Weapon>.Has(sd_weapon))
        {
            sd_wp = SDBase<SD_Weapon>.dic[sd_weapon];
        }

        cmd.EVENT_SKILL_CAST += OnSkillCast;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        cmd.EVENT_SKILL_CAST -= OnSkillCast;
    }

    public void OnSkillCast(Vector2 pos)
    {
        if(from_hero)
        {
            // In hero mode a missing or dead hero skips the shot and does not fall back to the
            // cast position.
            if (STG.self.hero_unit == null || STG.self.hero_unit.dead) 
                return;

            sd_wp.TriggerAt(null, STG.self.hero_unit.transform.position, 1, null);

        }
        else
            sd_wp.TriggerAt(null, pos, 1, null);
    }
}
