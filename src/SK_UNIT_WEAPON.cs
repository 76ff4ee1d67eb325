/*
 * Makes every non-hero unit of the command special-attack the target with the skill's weapon. Each
 * unit then restores its own command's unit and weapon data when its attack completes.
 */
using UnityEngine;

public class SK_UNIT_WEAPON : Skill
{
    public override void Trigger(Vector3 wpos)//让所有单位使用 指定武器 向某处攻击
    {
        base.Trigger(wpos);

        var weapon = sd_skill.weapon;

        SD_Weapon sd_weapon = SDBase<SD_Weapon>.dic[weapon];
        foreach (var u in STG.self.command.units)
        {
            if (STG.self.hero_unit == u)
            {
                continue;
            }
            u.SetWeapon(sd_weapon, cmd.weapon_main);
            u.unit_ai.SpeicalAttack(wpos, () =>
            {
                u.SetData(u.cmd.unit_main,u.cmd.weapon_main);
            });
        }

    }
}
