/*
 * Weapon actions that act on the current target. The main one applies scaled damage, shield burn,
 * status effects and splash around the target. The others deal damage down to one hp, move shield
 * or energy values, or turn stored metal into extra damage before passing on. Through STG's static
 * self they read and change shared game state such as eng and metal.
 */
using RTSTools;
using UnityEngine;
using UnityEngine.SceneManagement;
using static STG;

public class WeaponActionDAMAGE : WeaponAction
{
    string vfx;
    float rate = 1;
    bool mul_with_eng = false;


    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        vfx = parseObj.GetAsString("vfx", "");
        rate = parseObj.ObjValueAsFloat(1);
        mul_with_eng = parseObj.GetAsBool("mul_with_eng", false);
    }
    public override void Call()
    {
        // A missing or dead target still shows the visual at tar_pos, and nothing else happens.
        if (target == null || target.dead)
        {
            if (vfx != "")
            {
                VEffect.CreateAtPos(vfx, tar_pos);
            }
            return;
        }
        float damage = this.base_damage * rate;

        // Spends whole energy points as a multiplier. Energy 3.7 uses 3, triples the damage and
        // leaves 0.7. Below 1 energy, the damage becomes 0.
        if (mul_with_eng)
        {
            var use_eng = Mathf.FloorToInt(self.eng);

            damage *= use_eng;
            self.eng -= use_eng;
        }

        // Adds one to reduced_shd for each burn_shd point, each time only while the target's
        // cur_shd is above zero.
        if (wp_data != null && wp_data.burn_shd.value > 0)
        {
            for (int i = 0; i < wp_data.burn_shd.value; i++)
            {
                if (target.cur_shd > 0)
                {
                    target.reduced_shd++;
                }
            }
        }

        self.Damage(wp_data, target, damage);



        if (vfx != "")
        {
            VEffect.CreateAtPos(vfx, target.GetBodyCenter());
        }
        if (wp_data != null)
        {

            if (wp_data.cmd != null)
            {
                SingletonCMN<GlobalEvent>.self.EVENT_CMD_DAMAGE?.Invoke(wp_data.cmd, target, damage);
            }

            // Each effect applies at the weapon's level, truncated to an int, for a fixed time per
            // effect; CastEffect skips levels of 0 or less.
            CastEffect(target, "BURNING", wp_data.add_fire.value, 5);
            CastEffect(target, "SLOWED", wp_data.add_slow.value, 8);
            CastEffect(target, "CORRODED", wp_data.add_acid.value, 10);
            CastEffect(target, "DAZZLE", wp_data.add_daz.value, 1);
            CastEffect(target, "STUCK", wp_data.add_stuck.value, 1);

            if (wp_data.splash_level.value > 0)
            {
                // Splash radius is 1 plus 0.3 per level, and splash damage is 10% per level. At
                // level 2 it reaches 1.6 and deals 20% to each other targetable unit. Those units
                // also get every effect except STUCK.
                float range = wp_data.splash_level.value * 0.3f + 1;
                Collider2D[] cols = new Collider2D[40];

                int num = Physics2D.OverlapCircleNonAlloc(target.transform.position, range, cols, wp_data.target_lm);

                for (int i = 0; i < num; i++)
                {
                    if (cols[i] != null)
                    {
                        STG_Unit unit = cols[i].GetComponent<STG_Unit>();
                        if (unit != null)
                        {
                            if (unit.targetable && unit != target)
                            {
                              
                                CastEffect(unit, "BURNING", wp_data.add_fire.value, 5);
                                CastEffect(unit, "SLOWED", wp_data.add_slow.value, 8);
                                CastEffect(unit, "CORRODED", wp_data.add_acid.value, 10);
                                CastEffect(unit, "DAZZLE", wp_data.add_daz.value, 1);

                                self.Damage(wp_data, unit, damage * wp_data.splash_level.value * 0.1f);
                            }
                        }
                    }
                }
            }
        }
    }

    void CastEffect(STG_Unit target, string effect_name, float level, float time)
    {
        if (level <= 0)
            return;

        // Effect definitions are looked up by name in SD_Effect's table.
        SD_Effect sd = SDBase<SD_Effect>.dic[effect_name];

        target.effect_host.AddUnitEffect_NEW(sd, attacker, (int)level, time, false, null);
    }
}

/// <summary>
/// Core units take base_damage; any other target takes damage equal to its current hp minus one.
/// </summary>
public class WeaponActionSUPER_DAM : WeaponAction
{
    public override void Call()
    {
        base.Call();
        if (target != null)
        {
            if (target is CoreUnit)
            {
                self.Damage(wp_data, target, base_damage, true, false);
            }
            else
                self.Damage(wp_data, target, target.cur_hp - 1, true, false);
        }
    }
}


/// <summary>
/// When the target has shield, raises its reduced_shd by base_damage and lowers the attacker's by
/// the same amount, never below zero.
/// </summary>
public class WeaponActionSTEAL_SHD : WeaponAction
{
    public override void Call()
    {
        base.Call();
        if (target.cur_shd > 0)
        {
            target.reduced_shd += this.base_damage;
            if (attacker != null)
            {
                attacker.reduced_shd -= this.base_damage;
                if (attacker.reduced_shd < 0)
                {
                    attacker.reduced_shd = 0;
                }
            }
        }
    }
}

/// <summary>
/// For targets with an energy pool, lowers reduced_eng by base_damage, floored at zero.
/// </summary>
public class WeaponActionADD_ENERGY : WeaponAction
{
    public override void Call()
    {
        base.Call();
        if (target.unit_data.max_eng.value > 0)
        {
            target.reduced_eng -= this.base_damage;
            if (target.reduced_eng < 0)
            {
                target.reduced_eng = 0;
            }
        }
    }
}


/// <summary>
/// Spends metal_percent of the stored metal for extra damage. With 200 metal, percent 0.5 and rate
/// 0.1, it spends 100 metal and adds 10 damage before passing on.
/// </summary>
public class WeaponActionADD_RES_TO_DAM : WeaponAction
{
    float metal_percent;
    float res_to_dam_rate = 0.1f;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        metal_percent = parseObj.GetAsFloat("metal", 1);
        this.res_to_dam_rate = parseObj.GetAsFloat("dam_rate", 1);
    }

    public override void Call()
    {
        // A command's exchange_rate replaces the rate and stays in the field.
        if (wp_data.cmd != null && wp_data.cmd.HasValue("exchange_rate"))
        {
            res_to_dam_rate = wp_data.cmd.Get<float>("exchange_rate").value;
        }

        float metal = self.metal * metal_percent;
        base_damage = base_damage + metal * res_to_dam_rate;
        self.metal -= metal;

        sd.Next(this, attacker, target, from_pos, tar_pos, base_damage);
    }
}
