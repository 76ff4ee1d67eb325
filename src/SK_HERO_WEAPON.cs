/*
 * Gives the hero one special attack with the skill's weapon, then restores its previous weapon
 * when the attack completes.
 */
using UnityEngine;

public class SK_HERO_WEAPON : Skill
{
    WeaponData wp_new;
    WeaponData wp_original;

    public override void Trigger(Vector3 wpos)//在特定位置Cast武器
    {
        base.Trigger(wpos);

        var hero_unit = STG.self.hero_unit;

        if (hero_unit == null)
        {
            Debug.Log("SK_HERO_WEAPON: no hero unit");
            return;
        }

        //使用英雄(这里指CORNO)填充的武器,仅一次
        var weapon = sd_skill.weapon;

        // The original WeaponData object is set aside and a copy is installed, so
        // OnCallback_AttackComplete can put the same original object back.
        wp_original = hero_unit.wp_data;

        wp_new = new WeaponData();
        wp_new.Init();
        wp_new.CopyFrom(wp_original);

        hero_unit.wp_data = wp_new;

        hero_unit.SetWeapon(SDBase<SD_Weapon>.dic[weapon],cmd.weapon_main);

        hero_unit.unit_ai.SpeicalAttack(wpos, OnCallback_AttackComplete);

    }

    public void OnCallback_AttackComplete()
    {
        Debug.Log("OnCallback_AttackComplete");

        var hero_unit = STG.self.hero_unit;

        // If the hero is gone by the time the attack finishes, nothing is restored.
        if(hero_unit== null)
        {
            return;
        }

        hero_unit.wp_data = wp_original;

        hero_unit.SetWeapon(wp_original.sd, STG.self.hero_unit.cmd.weapon_main);
    }
}
