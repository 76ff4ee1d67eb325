/*
 * Holds a set of unit effects, each running through OnStart, OnUpdate and OnEnd on its target unit
 * and reading its settings from sd.main. Event handlers added in OnStart are removed in OnEnd, and
 * stat changes go through CreateMod with the effect's mods list. The veteran group shares one
 * flow: Effect_UNIT_Veteran_Base turns experience into levels and unit forms, and its subclasses
 * scale their mods in AfterLevelUp. Both the hospital effect (through AddExp) and
 * Effect_UNIT_Veteran_Exp_Addition (through the ref exp event) feed into that flow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Catches lethal damage on eligible player troops and spends one charge to cancel the death. The
/// unit is carried back to the hospital and released again after a delay, and charges regenerate
/// over time.
/// </summary>
public class Effect_UNIT_B_BATTALION_HOSPITAL : UnitEffect
{
    /// <summary>
    /// Charge capacity and current charges. cur is fractional while it regenerates, and both are
    /// mirrored to the target's sp bar.
    /// </summary>
    public float max;
    public float cur;
    /// <summary>
    /// Seconds to regenerate one charge when cd_mul is 1.
    /// </summary>
    float cd;
    string pjt_vfx;

    /// <summary>
    /// Veteran experience given to each rescued unit, used only when positive.
    /// </summary>
    float exp_add;

    public override void OnStart()
    {
        base.OnStart();

        max = sd.main.GetAsFloat("max");
        cd = sd.main.GetAsFloat("cd");
        pjt_vfx = sd.main.GetAsString("pjt_vfx", "BULLET_H_TANK");

        cur = max;
        if (link_cmd != null)
        {
            if (link_cmd.HasValue("buff_level"))
            {              
                // For example, buff_level 0.5 gives cd_mul 1.5, so charges refill 50% faster.
                cd_mul = 1 + link_cmd.Get<float>("buff_level").value;
            }
            if (link_cmd.HasValue("buff_level_B"))
            {
                exp_add = link_cmd.Get<float>("buff_level_B").value;
            }
        }

        target.sp_value_max = max;
        target.sp_value = cur;

        // The event is global, so this sees damage to every unit, not only the target.
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_DAMAGE += OnUnitDam;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_DAMAGE -= OnUnitDam;
    }

    /// <summary>
    /// Starts at 1 so regeneration runs at base speed when link_cmd has no buff_level.
    /// </summary>
    float cd_mul = 1;

    public override void OnUpdate()
    {
        base.OnUpdate();

        // Adds 1/cd charges per second, scaled by cd_mul. For example, cd 10, cd_mul 1.5 and a
        // 0.1s frame add 0.015.
        cur += 1 / cd * STG.game_delta_time * cd_mul;
        if (cur > max)
            cur = max;

        target.sp_value_max = max;
        target.sp_value = cur;
    }

    /// <summary>
    /// damage is passed by ref, so setting it to 0 cancels the hit for the caller. Only whole
    /// charges can be spent, so cur must be at least 1.
    /// </summary>
    public void OnUnitDam(ref STG_Unit attacker, ref STG_Unit vitim, ref float damage)
    {
        if (cur < 1)
        {
            return;
        }
        if (vitim == null || vitim.dead)
        {
            return;
        }
        // A hit counts as lethal only if it pushes reduced_hp strictly past max hp. With max 100,
        // reduced 90 and damage 10 the total is exactly 100, which is not lethal.
        if (vitim.reduced_hp + damage > vitim.unit_data.max_hp.value)  //Is not going to be alive
        {
            // The checks from here through the drone check each let the death proceed: the hero,
            // units ignoring commands, units with a positive max_life_time, non-player, non-troop
            // or neutral units, and drone movers.
            if(vitim == STG.self.hero_unit)
            {
                return;
            }
            if (vitim.ignore_command)
            {
                return;
            }
            if (vitim.max_life_time > 0)
            {
                return;
            }
            if (vitim.fraction != Fraction.PLAYER)
            {
                return;
            }
            if (vitim.sd.unit_type != UNIT_TYPE.TROOP)
            {
                return;
            }
            if (vitim.neutral)
            {
                return;
            }
            if(vitim.move is IDrone)
            {
                return;
            }        

            // Zeroing reduced_hp restores the unit to full hp. no_collider and the disabled
            // reloader keep it out of combat while it is being carried.
            damage = 0;
            vitim.reduced_hp = 0;
            vitim.no_collider = true;
            vitim.unit_ai.reloader.active_by_script = false;

            // A ref parameter cannot be captured by a lambda, so the unit is copied to a local for
            // the callbacks below.
            var temp_vitim = vitim;

            // After the die animation, the spot where the unit fell is recorded, the unit is
            // warped just under the hospital and hidden, and a projectile visual flies from the
            // hospital toward that spot.
            vitim.ani.PlayDieAnimation(false, () => {
                Vector2 vitim_pos = temp_vitim.transform.position;
                // The projectile starts 1.2 units below the hospital's head.
                Vector2 target_pos = target.GetBodyHead() + Vector2.down * 1.2f;
                temp_vitim.move.WarpTo((Vector2)target.transform.position + (Vector2.down * 0.2f));
                temp_vitim.unit_ai.guard_pos = temp_vitim.transform.position;
                temp_vitim.unit_ai.Interupt();
                temp_vitim.HideUnitBody();
                // When the projectile arrives, the hospital animation fires and the unit is
                // released 1.33 seconds later.
                STG.self.ui.btnAction.PJT_WPOS_TO_WPOS(target_pos, vitim_pos, () => { 
                    target.ani.OnTrigger();//撞击的动画
                    STG.self.WaitThanDo(1.33f, () =>
                    {
                        // The unit may have died some other way during the wait.
                        if(temp_vitim == null || temp_vitim.dead)
                        {
                            return;
                        }
                        // If the hospital is gone, the carried unit is killed instead of being
                        // released.
                        if(target == null || target.dead)  //In case the target die...
                        {
                            temp_vitim.Die(true);
                            return;
                        }

                        temp_vitim.ShowUnitBody();
                        temp_vitim.no_collider = false;
                        temp_vitim.unit_ai.reloader.active_by_script = true;
                        if (!temp_vitim.stationed)
                        {
                            // Only units still listed in command.units are re-stationed.
                            if (STG.self.command.units.Contains(temp_vitim))
                            {
                                temp_vitim.SetAsStationed();
                            }
                        }
                        temp_vitim.unit_ai.Interupt();
                        temp_vitim.unit_ai.guard_pos = temp_vitim.transform.position;
                        // After 0.75 seconds the unit walks to a random point within one unit of a
                        // spot 1.6 units below where it was released.
                        STG.self.WaitThanDo(0.75f, () =>
                        {
                            if (temp_vitim == null || temp_vitim.dead)
                            {
                                return;
                            }
                            temp_vitim.unit_ai.guard_pos = (Vector2)temp_vitim.transform.position + Vector2.down * 1.6f + UnityEngine.Random.insideUnitCircle;
                            temp_vitim.move?.MoveTo(temp_vitim.unit_ai.guard_pos);
                        });
                        if (exp_add > 0)
                        {
                            // Experience is granted only if the unit carries a veteran effect.
                            var veteran = temp_vitim.effect_host.GetEffect<Effect_UNIT_Veteran_Base>();
                            if (veteran != null)
                            {
                                veteran.AddExp(exp_add);
                            }                                
                        }
                        VEffect.CreateAtPos("BS_RETURN_UNIT", temp_vitim.transform.position);
                    });
                }, pjt_vfx);               
            });
            // The charge is spent at interception, not when the return completes.
            cur--;

        }
    }
}
/// <summary>
/// Keeps the target's movement collider off while the effect lasts and turns it back on in OnEnd.
/// </summary>
public class Effect_UNIT_No_Move_Collider : UnitEffect
{
    public override void OnUpdate()
    {
        base.OnUpdate();

        // is_collider is checked first so SetCollider is called only when the collider is actually
        // on.
        if(target.move != null && target.move.is_collider)
            target.move.SetCollider(false);
    }
    public override void OnEnd()
    {
        base.OnEnd();

        target.move?.SetCollider(true);
    }
}
/// <summary>
/// When the named skill command casts, the target switches to a copy of that skill's main weapon
/// for one special attack, then gets its original weapon back.
/// </summary>
public class Effect_UNIT_CopyAttackWithSkill : UnitEffect
{
    public string skill_cmd;

    WeaponData skill_wp_copy;
    WeaponData wp_original;

    public override void OnStart()
    {
        base.OnStart();

        skill_cmd = sd.main.GetAsString("skill", "");

        // If the skill is unknown, the effect marks itself for deletion. OnEnd checks the key
        // again before unsubscribing.
        if(!STG.self.dic_cmd.ContainsKey(skill_cmd))
        {
            tobedel = true;
            return;
        }

        var cmd = STG.self.dic_cmd[skill_cmd];
        cmd.EVENT_SKILL_CAST += OnSkillCast;  //替换
        // The weapon held at start is the one restored after each special attack.
        wp_original = target.wp_data;

        skill_wp_copy = new WeaponData();
        skill_wp_copy.Init();
        skill_wp_copy.SetData(cmd.weapon_main.sd);
        skill_wp_copy.CopyFrom(cmd.weapon_main);
        // The copy is built from the skill's weapon data, then its mul_trigger default is set to
        // 0.
        skill_wp_copy.mul_trigger.SetDefaultValue(0);
    }
    public override void OnEnd()
    {
        base.OnEnd();
        if (STG.self.dic_cmd.ContainsKey(skill_cmd))
            STG.self.dic_cmd[skill_cmd].EVENT_SKILL_CAST -= OnSkillCast;
    }
    void OnSkillCast(Vector2 wpos)
    {
        target.wp_data = skill_wp_copy;
        target.SetWeapon(skill_wp_copy.sd, skill_wp_copy);
        // OnAttackComplete is passed as the callback that restores the original weapon.
        target.unit_ai.SpeicalAttack(wpos, OnAttackComplete);
    }
    void OnAttackComplete()
    {     
        // The weapon is not restored if the unit is gone or dead.
        if(target != null && !target.dead)
        {
            target.wp_data = wp_original;
            target.SetWeapon(wp_original.sd, wp_original);
        }
    }
}

/// <summary>
/// Each projectile hit by the target spawns a stationed player unit at the hit point.
/// </summary>
public class Effect_UNIT_Attack_Gen_Unit : UnitEffect
{
    public string unit_cmd;
    public float life;

    public override void OnStart()
    {
        base.OnStart();

        unit_cmd = sd.main.GetAsString("unit_cmd", "");
        // life defaults to -1 and is written to both max_life_time and life_time of the spawned
        // unit.
        life = sd.main.GetAsFloat("life", -1);

        target.EVENT_PJT_HIT += OnTargetAttack;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_PJT_HIT -= OnTargetAttack;
    }

    void OnTargetAttack(Vector2 tar_pos)
    {
        STG_Unit temp;
        // A command with this key is used first; otherwise the key is looked up as raw unit data.
        if (STG.self.dic_cmd.ContainsKey(unit_cmd))
        {
            temp = STG_Unit.CreateUnitWithCMD(STG.self.dic_cmd[unit_cmd], Fraction.PLAYER, tar_pos);
        }
        else
        {
            temp = STG_Unit.CreateUnit(SDBase<SD_UNIT>.dic[unit_cmd], Fraction.PLAYER, tar_pos);
        }
        temp.max_life_time = life;
        temp.life_time = life;
        temp.SetAsStationed();
    }
}

/// <summary>
/// Turns experience into levels. Reaching a level swaps the unit's data to a matching per-level
/// form when one exists.
/// </summary>
public class Effect_UNIT_Veteran_Base : UnitEffect
{
    public int level = 1;
    public int free_level = 2;
    public int max_level;
    public string base_name;

    public float cur_exp;
    public float atk_exp;

    public System.Action transform_callback;

    /// <summary>
    /// Thresholds grow linearly: reaching level 2 needs 20 exp and level 3 needs 30. Exp is counted
    /// afresh within each level.
    /// </summary>
    public float GetExpByLevel(int target_level)
    {
        return target_level * 10;
    }

    public void AddExp(float exp)
    {
        // Listeners receive exp by ref, so they can scale it before it is added.
        SingletonCMN<GlobalEvent>.self.EVENT_VETERAN_GET_EXP?.Invoke(ref target, ref exp);
        cur_exp += exp;
        float needed_exp = GetExpByLevel(level + 1);
        // At most one level is gained per call. For example, at level 1 with 18 exp, adding 5
        // gives 23, which reaches level 2 with 3 left over.
        if (cur_exp >= needed_exp)
        {
            // Both max_level and the cap from GetLevelCap must allow the next level.
            if (level < max_level && level < GetLevelCap())
            {
                cur_exp -= needed_exp;
                level += 1;
                SingletonCMN<GlobalEvent>.self.EVENT_VETERAN_LV_UP?.Invoke(target, level);
                AfterLevelUp(true);
            }
            else
            {
                // At the cap, exp is held at the threshold instead of growing.
                cur_exp = needed_exp;
            }
        }
    }
    public virtual void AfterLevelUp(bool vfx = true)
    {
        if (vfx)
        {
            VEffect.CreateAtUnit("U_LEVELUP_HERO_EFFECT", target, true);//升级特效
        }

        // At level 3 a base_name of X looks up X_Lv3. Only level 1 falls back to X itself when no
        // per-level entry exists.
        var unit_name = base_name + "_Lv" + level.ToString();
        if (!SDBase<SD_UNIT>.dic.TryGetValue(unit_name, out var new_unit)) //If the unit cannot be found, use the base form
        {
            if(level == 1)
            {
                SDBase<SD_UNIT>.dic.TryGetValue(base_name, out new_unit);
            }
        }

        // Transform runs only when the resolved data differs from the current data, so repeated
        // calls for the same form do nothing.
        if (new_unit != null && target.sd.name != new_unit.name)
        {
            target.Transform(new_unit, null, transform_callback);//修改数据
        }
    }
    public int GetLevelCap()
    {
        return free_level;
    }
    public void OnAttack()
    {
        // Experience is earned per attack only when the battle target is within attack range.
        if(target.unit_ai.battle_target_in_atk_range)
            AddExp(atk_exp);//攻击一次后累积经验值
    }

    public override void OnStart()
    {
        base.OnStart();
        max_level = sd.main.GetAsInt("max_level");
        // free_level defaults to max_level, replacing the field's initial 2.
        free_level = sd.main.GetAsInt("free_level", max_level);
        atk_exp = sd.main.GetAsFloat("atk_exp", 0.5f);

        // Captured before any transform, so the per-level lookups build on the starting form's
        // name.
        base_name = target.sd.name;
        target.EVENT_ATTACK += OnAttack;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_ATTACK -= OnAttack;
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
    }
}
/// <summary>
/// Adds flat max hp and attack that scale with the veteran level.
/// </summary>
public class Effect_UNIT_Veteran_Marine : Effect_UNIT_Veteran_Base
{
    SuperMod<float> mod_hp;
    SuperMod<float> mod_atk;

    float hp_per_level;
    float atk_per_level;

    public override void AfterLevelUp(bool vfx = true)
    {
        base.AfterLevelUp(vfx);

        // SetValue replaces the bonus rather than adding to it. At level 3 with hp_per_level 20
        // the bonus is +60. The mods start at 0, so no bonus applies until the first level-up.
        mod_hp.SetValue(hp_per_level * level);
        mod_atk.SetValue(atk_per_level * level);
    }

    public override void OnStart()
    {
        base.OnStart();
        mod_hp = target.unit_data.max_hp.CreateMod(ModAction.ADD, 0, mods);
        mod_atk = target.unit_data.atk.CreateMod(ModAction.ADD, 0, mods);

        hp_per_level = sd.main.GetAsFloat("hp_per_level", 0f);
        atk_per_level = sd.main.GetAsFloat("atk_per_level", 0f);
    }
}
/// <summary>
/// Raises the weapon's target count by the current level after each level-up.
/// </summary>
public class Effect_UNIT_Veteran_Medic : Effect_UNIT_Veteran_Base
{
    SuperMod<float> mod_target;  //目标数量

    public override void AfterLevelUp(bool vfx = true)
    {
        base.AfterLevelUp(vfx);

        // At level 3 the weapon gets +3 targets.
        mod_target.SetValue(level);
    }

    public override void OnStart()
    {
        base.OnStart();

        mod_target = target.wp_data.mul_target.CreateMod(ModAction.ADD, 0, mods);
    }
}
/// <summary>
/// Scales aoe size and attack speed with the level, and re-applies the command's main weapon after
/// each form change.
/// </summary>
public class Effect_UNIT_Veteran_Rocket : Effect_UNIT_Veteran_Base
{
    SuperMod<float> mod_size;
    SuperMod<float> mod_atk_speed;

    float size_per_level;
    float speed_per_level;

    public override void AfterLevelUp(bool vfx = true)
    {
        base.AfterLevelUp(vfx);

        mod_size.SetValue(level);
        // At level 2 with size_per_level 0.5 the aoe bonus is +1.
        mod_size.SetValue(level * size_per_level);
        mod_atk_speed.SetValue(level * speed_per_level);
    }

    public override void OnStart()
    {
        base.OnStart();

        mod_size = target.wp_data.aoe_size.CreateMod(ModAction.ADD, 0, mods);
        mod_atk_speed = target.unit_data.atk_speed_mul.CreateMod(ModAction.ADD, 0, mods);

        size_per_level = sd.main.GetAsFloat("size_per_level", 0);
        speed_per_level = sd.main.GetAsFloat("speed_per_level", 0);

        // Set after base.OnStart, and passed through the base class to Transform so the weapon is
        // re-applied once the new form is in place.
        transform_callback = () =>
        {
            if (target.cmd != null)
            {
                target.SetWeapon(target.wp_data.sd, target.cmd.weapon_main);
            }
        };
    }
}
/// <summary>
/// Scales aoe size and attack speed with the level, and re-resolves the unit's form whenever its
/// base name changes.
/// </summary>
public class Effect_UNIT_Veteran_Rad : Effect_UNIT_Veteran_Base
{
    SuperMod<float> mod_size;
    SuperMod<float> mod_atk_speed;

    float size_per_level;
    float speed_per_level;

    public override void AfterLevelUp(bool vfx = true)
    {
        base.AfterLevelUp(vfx);

        mod_size.SetValue(level * size_per_level);
        mod_atk_speed.SetValue(level * speed_per_level);
    }

    public override void OnStart()
    {
        base.OnStart();

        mod_size = target.wp_data.aoe_size.CreateMod(ModAction.ADD, 0, mods);
        mod_atk_speed = target.unit_data.atk_speed_mul.CreateMod(ModAction.ADD, 0, mods);

        size_per_level = sd.main.GetAsFloat("size_per_level", 0);
        speed_per_level = sd.main.GetAsFloat("speed_per_level", 0);
    }
    public override void OnUpdate()
    {
        base.OnUpdate();

        if(target.no_collider) //该单位处于没有碰撞体的状态--它是一个展开状态的伤害范围单位
        {
            return;
        }

        // With a setup effect present, the summoned form's name becomes the base. Otherwise the
        // main unit's name does.
        if(host.GetEffect<Effect_UNIT_S_BATTALION_SETUP>() != null) //拥有一个未展开的形式
        {
            if(base_name != target.cmd.unit_smn.sd.name) //如果已经展开，下一次升级就更换模型
            {
                base_name = target.cmd.unit_smn.sd.name;
                // AfterLevelUp(false) re-picks the form for the current level under the new base
                // name, without the level-up VFX. It runs only on frames where the name differs.
                AfterLevelUp(false);
            }
        }
        else if (base_name != target.cmd.unit_main.sd.name) 
        {
            base_name = target.cmd.unit_main.sd.name;
            AfterLevelUp(false);
        }
    }
}





/// <summary>
/// Adds a multiplier of up_value to the cd_rate of every skill command with a charger in the skill
/// and build slots.
/// </summary>
public class Effect_UNIT_Up_Skill_CD : UnitEffect
{
    float up_value;
    public override void OnStart()
    {
        base.OnStart();

        up_value = sd.main.GetAsFloat("up_value");

        List<EqCmd> all_cmds = new List<EqCmd>();
        foreach (var item in STG.self.eq_skill)
        {
            // Only EqCmd_SKILL entries are collected from either list.
            if(item is EqCmd_SKILL)
            {
                all_cmds.Add(item);
            }            
        }
        foreach (var item in STG.self.eq_bd)
        {
            if (item is EqCmd_SKILL)
            {
                all_cmds.Add(item);
            }
        }
        foreach (var item in all_cmds)
        {
            if(item.charger != null)
            {
                item.charger.cd_rate.CreateMod(ModAction.MUL, up_value, mods);
            }
        }
    }
}
/// <summary>
/// Once per second, applies SLOWED to the target and deals damage to it.
/// </summary>
public class Effect_UNIT_CONTROL_LASER : Effect_UNIT_Buff_Client
{
    float damage;
    float add_slow;

    float timer;

    public override void OnStart()
    {
        base.OnStart();
        // Starting at 1 means the first tick fires on the first update with a positive delta.
        timer = 1;

        damage = sd.main.GetAsFloat("damage", 0);
        add_slow = sd.main.GetAsFloat("add_slow", 0);
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        timer += STG.game_delta_time;
        if(timer > 1)
        {
            // Subtracting 1 rather than resetting keeps the leftover time, so ticks stay one
            // second apart.
            timer -= 1;
            CastEffect(target, "SLOWED", add_slow, 1);            
            STG.self.Damage(null, target, damage);
        }
    }
    /// <summary>
    /// level is truncated to int, so 2.9 casts as 2. A level of 0 or below casts nothing.
    /// </summary>
    void CastEffect(STG_Unit target, string effect_name, float level, float time)
    {
        if (level <= 0)
        {
            return;
        }

        SD_Effect sd_effect = SDBase<SD_Effect>.dic[effect_name];
        target.effect_host.AddUnitEffect_NEW(sd_effect, source, (int)level, time);
    }
}
/// <summary>
/// Multiplies the global build charge rate by mul.
/// </summary>
public class Effect_UNIT_Mul_BD_Charge_Recover : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();

        var mul = sd.main.GetAsFloat("mul");

        STG.self.build_charge_rate.CreateMod(ModAction.MUL, mul, mods);
    }
}
public class Effect_UNIT_ADD_ELEBALL : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();

        var add_max = sd.main.GetAsFloat("add_max");

        STG.self.eleball_max.CreateMod(ModAction.ADD, add_max, mods);
        STG.self.eleball_produce.CreateMod(ModAction.ADD, sd.main.GetAsFloat("add_produce"), mods);
        // Current eleballs rise by the same amount as the added capacity, so the new room starts
        // filled.
        STG.self.eleball += add_max;
    }
}
/// <summary>
/// Adds add_produce to the global eleball production multiplier.
/// </summary>
public class Effect_UNIT_MUL_ELEBALL : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();

        STG.self.eleball_produce_mul.CreateMod(ModAction.ADD, sd.main.GetAsFloat("add_produce"), mods);
    }
}
/// <summary>
/// Uses layer as an ammo count. Each finished attack spends one, attacking stops at 0, and the
/// unit's scale and a bar track what remains.
/// </summary>
public class Effect_UNIT_Attack_Counter : UnitEffect
{
    float start_layer;
    float last_layer;
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_ATK_END += AttackEnd;
        start_layer = layer;
        last_layer = layer;
        OnLayerChange();
    }
    public void AttackEnd()
    {
        layer -= 1;
        OnLayerChange();
    }
    public override void OnLayerChange()
    {
        base.OnLayerChange();

        // A jump of more than one layer, such as a restack from 2 to 8, resets start_layer so the
        // bar reads full. Single-step decrements keep the ratio.
        if(Mathf.Abs(layer - last_layer) > 1)
        {
            start_layer = layer;
        }
        last_layer = layer;

        if(layer <= 0)
        {
            target.unit_ai.reloader.active_by_script = false;
        }
        else
        {
            target.unit_ai.reloader.active_by_script = true;
        }
        // Scale is 1 + layer/10, clamped to the range 1 to 1.5. Layer 3 gives 1.3 and layer 7
        // gives 1.5.
        target.ani?.AdjustScale(Mathf.Clamp(1 + (layer / 10f), 1, 1.5f));

        target.hpbar.SetBar("WEAPON_COUNT", layer / start_layer, Color.gray);
    }    
    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_ATK_END -= AttackEnd;
    }
}
/// <summary>
/// Gives metal each time the target kills a unit of the monster faction, and shows the amount as
/// floating text.
/// </summary>
public class Effect_HALO_BUFF_KILL_GEN_METAL : Effect_UNIT_Buff_Client
{
    float metal;
    public override void OnStart()
    {
        base.OnStart();
        metal = sd.main.GetAsFloat("metal");
        target.EVENT_Kill += OnUnitKilled;
    }
    public override void OnEnd()
    {
        target.EVENT_Kill -= OnUnitKilled;
    }
    void OnUnitKilled(STG_Unit vitim)
    {
        if(vitim.fraction == Fraction.MONSTER)
        {
            STG.self.metal += metal;
            FloatText.CreateFloatText(ConstData.ToStrColor(metal), vitim.transform.position, 0.8f);
        }
    }
}
/// <summary>
/// Kills every other player unit that shares the target's sd, leaving only the target.
/// </summary>
public class Effect_UNIT_Signleton : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();

        foreach (var item in STG.self.unit_manager.player.Keys)
        {
            if(item != target)
            {
                if(item.sd == target.sd)
                {
                    item.Die(true);
                }
            }
        }
    }
}

/// <summary>
/// Boosts every veteran experience gain by a proportion.
/// </summary>
public class Effect_UNIT_Veteran_Exp_Addition : UnitEffect
{
    float addition;

    public override void OnStart()
    {
        base.OnStart();

        addition = sd.main.GetAsFloat("addition");

        SingletonCMN<GlobalEvent>.self.EVENT_VETERAN_GET_EXP += OnVeteranGetExp;
    }
    public override void OnEnd()
    {
        base.OnEnd();

        SingletonCMN<GlobalEvent>.self.EVENT_VETERAN_GET_EXP -= OnVeteranGetExp;
    }
    public void OnVeteranGetExp(ref STG_Unit veteran, ref float exp)
    {
        // With addition 0.5, exp 2 becomes 3. Two instances compound: 2 becomes 3, then 4.5.
        exp = exp + exp * addition;
    }
}
/// <summary>
/// Stops the target's reloader while the effect lasts and turns it back on in OnEnd.
/// </summary>
public class Effect_UNIT_Cant_Attack : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        target.unit_ai.reloader.active_by_script = false;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        target.unit_ai.reloader.active_by_script = true;
    }
}
/// <summary>
/// Removes one Cant_Attack effect from the same host if present, then marks itself for deletion
/// straight away.
/// </summary>
public class Effect_UNIT_Attackable : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();

        var effect = host.GetEffect<Effect_UNIT_Cant_Attack>();
        if (effect != null)
        {
            effect.tobedel = true;
        }
        tobedel = true;       
    }
}
/// <summary>
/// Adds attack speed once at start and heals heal hp per second while active.
/// </summary>
public class Effect_UNIT_CONTROL_HEAL : Effect_UNIT_Buff_Client
{
    float atk_speed;
    float heal;

    public override void OnStart()
    {
        base.OnStart();
        atk_speed = sd.main.GetAsFloat("atk_speed");
        heal = sd.main.GetAsFloat("heal");

        target.unit_data.atk_speed_mul.CreateMod(ModAction.ADD, atk_speed, mods);
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        target.Heal(heal * STG.game_delta_time);
    }
}
/// <summary>
/// On each damage dealt, may fire the target's weapon again at the victim's position.
/// </summary>
public class Effect_UNIT_Repeat_Weapon : UnitEffect
{
    float probability;
    public override void OnStart()
    {
        base.OnStart();
        probability = sd.main.GetAsFloat("probability");
        target.EVENT_DAMAGE_TARGET += OnHit;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_DAMAGE_TARGET -= OnHit;
    }

    void OnHit(STG_Unit vitim, float damage)
    {
        // Unity's Random.value can return exactly 1, so even probability 1 can very rarely miss.
        if(UnityEngine.Random.value < probability)
        {
            target.wp_data.sd.TriggerAt(target, vitim.transform.position, vitim.transform.position, null);
        }
    }
}

/// <summary>
/// Builds up layers on the target. When the layers reach tele_layer, the unit is removed without a
/// corpse.
/// </summary>
public class Effect_UNIT_Chrno_Laser_Tele : UnitEffect
{
    public float tele_layer;

    public override void OnStart()
    {
        base.OnStart();
        tele_layer = sd.main.GetAsFloat("tele_layer", 0f);
    }

    public override void OnLayerChange()
    {
        base.OnLayerChange();
        // Core or important units are never removed. Instead they take damage equal to the current
        // layer count on each change.
        if(target.is_core_unit || target.important)
        {
            target.OnDam(layer, false, null, source);
            return;
        }
        // The bar shows progress toward removal. For example, 3 of 6 layers fills it halfway.
        target.hpbar.SetBar("CHRNO_LASER_TELE", layer / tele_layer, new Color(0.8f,0.9f,0.9f));
        if(layer >= tele_layer)
        {
            TeleToVoid(target);
            tobedel = true;
        }
    }
    public override void OnEnd()
    {
        base.OnEnd();
        target.hpbar.RemoveBar("CHRNO_LASER_TELE");
    }

    public void TeleToVoid(STG_Unit vitim)
    {
        vitim.leave_corpse = false;
        vitim.Die(false);
        VEffect.CreateAtPos("H_CHRNO_FIGHTER_TP_EFFECT", target.transform.position);
    }
}
/// <summary>
/// Spawns the configured player unit where the target is killed, and can suppress the target's
/// corpse.
/// </summary>
public class Effect_UNIT_Die_Smn_Unit : UnitEffect
{
    bool corpse;
    string unit;

    public override void OnStart()
    {
        base.OnStart();

        corpse = sd.main.GetAsBool("corpse", true);
        if (!corpse)
        {
            target.leave_corpse = false;
        }
        unit = sd.main.GetAsString("unit");
        target.EVENT_Killed += OnTargetKilled;

    }
    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_Killed -= OnTargetKilled;
    }

    void OnTargetKilled(STG_Unit u)
    {
        STG.self.CreateUnitFromSD(unit, target.transform.position, Fraction.PLAYER);
    }
}

/// <summary>
/// When the battle target is beyond attack range but within sense range, warps the target to attack
/// range and then waits cd seconds before warping again.
/// </summary>
public class Effect_UNIT_Teleport_To_Target : UnitEffect
{
    float cd;
    float timer;
    public override void OnStart()
    {
        base.OnStart();
        cd = sd.main.GetAsFloat("cd", 0f);
        // Starting at cd makes the first warp available immediately.
        timer = cd;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        target.hpbar.RemoveBar("TELEPORT_TO_TARGET");
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        target.hpbar.SetBar("TELEPORT_TO_TARGET", timer / cd, Color.blue);
        timer += STG.game_delta_time;
        if (timer >= cd)
        {
            // The timer is held at cd until a target is at a suitable distance.
            timer = cd;
            var dis = target.unit_ai.GetDisToTarget();
            if(dis > target.wp_data.attack_range.value && dis < target.wp_data.sense_range.value)
            {
                timer = 0;
                Vector2 dir = target.unit_ai.battle_target.transform.position - target.transform.position;
                dir.Normalize();
                VEffect.CreateAtPos("H_CHRNO_FIGHTER_TP_EFFECT", target.transform.position);
                // Moves dis minus the attack range toward the target. With attack range 3 and a
                // distance of 8, the unit moves 5 and ends 3 away.
                target.move.WarpTo((Vector2)target.transform.position + dir * (dis - target.wp_data.attack_range.value));
                VEffect.CreateAtPos("H_CHRNO_FIGHTER_TP_EFFECT", target.transform.position);
            }
        }
    }
}
/// <summary>
/// After the target has been out of battle for more than one second, generates speed energy per
/// second, capped at max_eng.
/// </summary>
public class Effect_UNIT_Idle_Get_ENG : UnitEffect
{
    float speed;
    public override void OnStart()
    {
        base.OnStart();

        speed = sd.main.GetAsFloat("speed", 0f);
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (target.non_battle_timer > 1)
        {
            STG.self.eng += speed * STG.game_delta_time;
            if (STG.self.eng > STG.self.max_eng.value)
            {
                STG.self.eng = STG.self.max_eng.value;
            }
        }
    }
}
/// <summary>
/// Fires the configured weapon at the target's own position every cd seconds.
/// </summary>
public class Effect_UNIT_WP_Timer : UnitEffect
{
    float cd;
    string sd_weapon;

    SD_Weapon weapon;

    float timer;
    public override void OnStart()
    {
        base.OnStart();

        cd = sd.main.GetAsFloat("cd", 0f);
        sd_weapon = sd.main.GetAsString("sd_weapon", "");
        timer = 0;

        if (SDBase<SD_Weapon>.Has(sd_weapon))
        {
            weapon = SDBase<SD_Weapon>.dic[sd_weapon];
        }
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        timer += STG.game_delta_time;
        // With cd 0 this holds on every update, so the weapon fires once per update.
        if (timer >= cd)
        {
            // Subtracting cd keeps the leftover time between shots.
            timer -= cd;
            weapon?.TriggerAt(target, target.transform.position, target.transform.position, null);
        }
    }
}
/// <summary>
/// When the target is hurt and the cooldown is full, generates an attack monster group of strength
/// force and drops its units around the target one at a time.
/// </summary>
public class Effect_UNIT_Call_Reinforce : UnitEffect
{
    const float DROP_TICK = 0.2f;
    const float DROP_RANGE = 3;

    float CALL_CD;
    float force; //兵力
    float mul; //降低比
    string drop_vfx; //生成怪物的VFX

    float timer;

    public override void OnStart()
    {
        base.OnStart();

        CALL_CD = sd.main.GetAsFloat("cd", 0f);
        force = sd.main.GetAsFloat("force", 0f);
        drop_vfx = sd.main.GetAsString("vfx");
        mul = sd.main.GetAsFloat("mul", 0.5f);

        // Starting full lets the first hit call reinforcements immediately.
        timer = CALL_CD;


        SingletonCMN<GlobalEvent>.self.EVENT_NODE_CLEARED += OnNodeClear;
        target.EVENT_Hurt += OnHurt;
    }


    public void OnNodeClear(MapNode node)
    {
        if (node.is_target_node)
        {
            // Each cleared target node shrinks later groups. With force 100 and mul 0.5, two
            // clears leave 25.
            force *= mul;
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        timer += STG.game_delta_time;
        if(timer > CALL_CD)
        {
            timer = CALL_CD;
        }
        target.hpbar.SetBar("DROP_REINFORCE", timer / CALL_CD);
    }
    public override void OnEnd()
    {
        base.OnEnd();

        target.hpbar.RemoveBar("DROP_REINFORCE");

        SingletonCMN<GlobalEvent>.self.EVENT_NODE_CLEARED -= OnNodeClear;
        target.EVENT_Hurt -= OnHurt;
    }

    public void OnHurt(STG_Unit attacker, STG_Unit vitim, bool persistent)
    {
        if (timer < CALL_CD)
        {
            return;
        }
        // Resetting before generating means hits taken while units drop cannot trigger another
        // call.
        timer = 0;

        var monster_group = MonsterGenAdvanced.GenMonsterGroupComplex(STG.level_data, force, GROUP_TYPE.ATK);
        float curT = 0;
        foreach (var item in monster_group.units)
        {
            var temp_monster = item;
            // Each unit lands at a random point within DROP_RANGE of the target. Drops are delayed
            // 0, 0.2, 0.4 seconds and so on.
            STG.self.DoUnitCreateFX(target.transform.position + (Vector3)UnityEngine.Random.insideUnitCircle * DROP_RANGE, (Vector2 wpos) =>
            {
                MonsterGenAdvanced.CreateUnit(wpos, temp_monster);
            }, drop_vfx, 1, curT);
            curT += DROP_TICK;
        }
    }
}
