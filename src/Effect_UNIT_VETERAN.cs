/*
 * Tracks veteran experience for a unit up to level 3. AddExp accumulates exp, and each level-up
 * plays a vfx, resets exp, and rewrites the attack, max HP and crit mods. At level 3, a unit out
 * of combat long enough slowly restores lost HP, then shield, then energy.
 */
using UnityEngine;

public class Effect_UNIT_VETERAN : UnitEffect
{
    int veteran_level = 0;

    float cur_exp;
    float cur_exp_needed = 1;
    SuperMod<float> mod1;
    SuperMod<float> mod2;
    SuperMod<float> mod3;

    float add_str;
    float add_max_hp;
    float no_battle_time_req;
    float clear_pec;
    string level_up_vfx;


    public override void OnStart()
    {
        base.OnStart();

        add_str = sd.main.GetAsFloat("add_str");
        add_max_hp = sd.main.GetAsFloat("add_max_hp");
        level_up_vfx = sd.main.GetAsString("vfx");
        no_battle_time_req = sd.main.GetAsFloat("no_battle_time_req");
        clear_pec = sd.main.GetAsFloat("clear_pec");

        mod1 = target.unit_data.atk.CreateMod(ModAction.ADD, 0, mods);
        mod2 = target.unit_data.max_hp.CreateMod(ModAction.MUL, 0, mods);
        mod3 = target.unit_data.crit.CreateMod(ModAction.ADD, 0, mods);

        // The initial requirement comes from the level-0 table entry. Later levels just add 1 to
        // it in AddExp.
        cur_exp_needed = ConstData.GetUnitExpReq(veteran_level);
    }

    public void AddExp(float exp)
    {
        cur_exp += exp;

        // Surplus exp is discarded on level-up because cur_exp resets to 0. For example, needing 2
        // with 1.5 held, a gain of 1 reaches level 1 with exp 0 and a need of 3.
        if (cur_exp >= cur_exp_needed && veteran_level < 3)
        {
            VEffect.CreateAtUnit(this.level_up_vfx, target, true);

            cur_exp = 0;
            cur_exp_needed++;
            veteran_level++;

            if (target.wp_data != null)
            {
                // The attack bonus scales with weapon damage: add_str 0.1 at level 2 with damage
                // 50 gives +10. Units without weapon data keep the previous value.
                mod1.mod_value = add_str * veteran_level * target.wp_data.damage.value;
            }
            mod1.cv.dirty = true;

            // The max HP mod is multiplicative; for example, add_max_hp 0.1 at level 3 sets it to
            // 0.3.
            mod2.mod_value = add_max_hp * veteran_level;
            mod2.cv.dirty = true;

            if (veteran_level >= 2)
            {
                mod3.mod_value = 0;
                mod3.cv.dirty = true;
            }
        }

        // The green bar fill is the fraction of the current requirement reached so far.
        target.hpbar.SetBar("VETERAN_EXP", cur_exp / cur_exp_needed, Color.green);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        if (veteran_level >= 3)
        {
            if (target.non_battle_timer > this.no_battle_time_req)
            {
                // Only one pool recovers per frame: HP first until it is full, then shield, then
                // energy. Each recovers clear_pec of its maximum per unit of game time.
                if (clear_pec > 0)
                {
                    if (target.reduced_hp > 0)
                    {
                        target.reduced_hp -= clear_pec * target.unit_data.max_hp.value * STG.game_delta_time;
                        target.reduced_hp = Mathf.Max(target.reduced_hp, 0);

                        return;
                    }

                    if (target.reduced_shd > 0)
                    {
                        target.reduced_shd -= clear_pec * target.unit_data.max_shd.value * STG.game_delta_time;
                        target.reduced_shd = Mathf.Max(target.reduced_shd, 0);

                        return;
                    }

                    if (target.reduced_eng > 0)
                    {
                        target.reduced_eng -= clear_pec * target.unit_data.max_eng.value * STG.game_delta_time;
                        target.reduced_eng = Mathf.Max(target.reduced_eng, 0);
                    }

                }

            }
        }
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.hpbar.RemoveBar("VETERAN_EXP");
    }

}
