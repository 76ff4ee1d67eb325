/*
 * Holds run-wide tunable modifiers as named SuperValue entries, each registered with a default by
 * Create(SD_Hero). The fields stay null until Create runs, and the sd_hero argument is not read.
 */
using UnityEngine;

public class CP_DATA : SuperObject

{
    public SuperValue<float> res_metal_node;
    public SuperValue<float> res_metal_tower;
    public SuperValue<float> level_reward_time;
    public SuperValue<float> price_mul_troop;
    public SuperValue<float> price_mul_bd;
    public SuperValue<float> price_mul_skill;


    //燃烧
    public SuperValue<float> burn_dam_mul;
    /// <summary>
    /// Like burn_dam_mul, these start at 0, so they have no effect until something raises them.
    /// </summary>
    public SuperValue<float> burn_slow_mul;
    public SuperValue<float> burn_acid_mul;


    //冻结
    public SuperValue<float> stasis_enemy_attackable;
    public SuperValue<float> controlled_permenent;

    //多重
    public SuperValue<float> multi_cast;
    public SuperValue<float> multi_build;
    public SuperValue<float> multi_train;

    public SuperValue<float> mul_metal_income;
    public SuperValue<float> mul_oil_income;
    public SuperValue<float> mul_eng_income;

    public SuperValue<float> discount_metal;
    public SuperValue<float> discount_oil;
    public SuperValue<float> discount_eng;

    public SuperValue<float> skill_dam_mul;
    public SuperValue<float> build_speed_mul;

    public SuperValue<bool> new_troop_at_base;

    /// <summary>
    /// Registers every value under a string key equal to its field name. Income and price
    /// multipliers start at 1, so they leave the base values unchanged. Bonuses and flag-like
    /// values start at 0.
    /// </summary>
    public void Create(SD_Hero sd_hero)
    {
        res_metal_node = Create("res_metal_node", 1f);
        res_metal_tower = Create("res_metal_tower", 3f);

        // Default is 8 × 60 = 480.
        level_reward_time = Create("level_reward_time", 8f * 60f);

        price_mul_troop = Create("price_mul_troop", 1f);
        price_mul_bd = Create("price_mul_bd", 1f);
        price_mul_skill = Create("price_mul_skill", 1f);

        burn_dam_mul = Create("burn_dam_mul", 0f);
        burn_slow_mul = Create("burn_slow_mul", 0f);
        burn_acid_mul= Create("burn_acid_mul", 0f);

        stasis_enemy_attackable= Create("stasis_enemy_attackable", 0f);
        controlled_permenent= Create("controlled_permenent", 0f);

        multi_cast = Create("multi_cast", 0f);
        multi_build= Create("multi_build", 0f);
        multi_train = Create("multi_train", 0f);

        mul_metal_income = Create("mul_metal_income", 1f);
        mul_oil_income = Create("mul_oil_income", 1f);
        mul_eng_income = Create("mul_eng_income", 1f);

        // Discounts have their lower bound lowered to float.MinValue, so modifiers can push them
        // below zero. The other values keep whatever minimum Create applies by default.
        discount_metal= Create("discount_metal", 0f).SetMin(float.MinValue);
        discount_oil = Create("discount_oil", 0f).SetMin(float.MinValue);
        discount_eng = Create("discount_eng", 0f).SetMin(float.MinValue);

        skill_dam_mul = Create("skill_dam_mul", 1f);
        build_speed_mul = Create("build_speed_mul", 1f);

        // The only boolean entry, registered through Create's bool overload.
        new_troop_at_base = Create("new_troop_at_base", false);


    }
}
