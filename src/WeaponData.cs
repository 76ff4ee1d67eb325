/// <summary>
/// Holds a weapon's runtime parameters as named values in the inherited value dictionary, and keeps
/// the most used ones in typed fields for direct reading. Init must run first: it creates each
/// named entry with a zero or false default and stores the returned handles in the fields, which
/// SetData then writes through. SetData fills default values from a weapon row, its reloader
/// parameters and its main parameters. UpdateTargetFraction combines the owner's fraction with the
/// target setting into a final fraction and layer mask. CopyFrom copies another weapon's values
/// into this one.
/// </summary>
public class WeaponData : SuperObject
{
    public SD_Weapon sd; // 这个的存在感也不是特别强烈 但是应该很有必要吧
    public EqCmd cmd; // 武器的指令 特有的东西
    public STG_Unit owner_unit; // 可以做一些详细的处理

    public Skill skill; // 来自什么技能 有时候需要额外的处理 比如召唤物的伤害为技能强度
    public Fraction target_fraction_final; // 考虑了所有者的派别 
    public int target_lm; // mask

    // 这些参数是比较常用的参数 简单起见 把他们提取出来 改成直接访问成员变量
    // 要求是这些参数都不能为空 可以默认为0 否则会出问题
    // 不要试图用这些成员变量来向sv赋值 已有的值将无效 注意 这是一种典型的错误用法！
    // 如果改东西的话 还是老老实实地从 sv 出发

    // 通用参数
    public SuperValue<Fraction> target_fraction; // 目标派别
    public SuperValue<float> attack_range; // 攻击范围
    public SuperValue<float> sense_range; // 索敌范围
    public SuperValue<float> damage; // 伤害
    public SuperValue<float> reload; // reload时间
    public SuperValue<float> crit_level;
    public SuperValue<float> splash_level;
    public SuperValue<float> mul_target;
    public SuperValue<float> mul_trigger;
    public SuperValue<float> effect_extra_layer; // 额外附带几层更多的 burn 之类的 Effect
    public SuperValue<float> aoe_size;

    // cost 参数
    public SuperValue<float> cost_unit_eng; // 单位的能量格消耗
    public SuperValue<float> cost_res_metal;
    public SuperValue<float> cost_res_eng;
    public SuperValue<float> cost_res_ammo;
    public SuperValue<float> cost_res_eleball;

    // 武器的特殊属性
    public SuperValue<float> attack_range_min; // 最小攻击范围
    public SuperValue<float> effect_time; // 特效时间
    public SuperValue<float> effect_rate; // 每跳特效的伤害比例
    public SuperValue<bool> effect_stackable; // 特效是否可以叠加
    public SuperValue<float> burn_shd; // 供能量护盾消耗
    public SuperValue<float> add_fire;
    public SuperValue<float> add_slow;
    public SuperValue<float> add_acid;
    public SuperValue<float> add_daz;
    public SuperValue<float> add_stuck;
    public SuperValue<bool> ignore_shd; // 穿透shd

    public void UpdateTargetFraction()
    {
        // Without an owner, the target setting is used unchanged. target_lm is refreshed only
        // here, so this must be called again after the owner or target_fraction changes.
        if (owner_unit != null)
        {
            target_fraction_final = ConstData.GetTargetFraction(owner_unit.fraction, target_fraction.value);
        }
        else
        {
            target_fraction_final = target_fraction.value;
        }

        target_lm = ConstData.GetLayerMask(target_fraction_final);
    }

    /// <summary>
    /// The same array drives the creation loop in Init and the default loop in SetData, so each
    /// name listed here gets both an entry and a default.
    /// </summary>
    string[] effect_names = new string[]
    {
        "e_fire", // 点燃
        "e_slow", // 减速
        "e_frozen", // 冰冻
        "e_acid", // 腐蚀
        "e_weaken", // 虚弱
        "e_atk_up", // 伤害增加
        "e_def_up", // 减伤增加
        "e_recycled_m", // 回收金属
        "e_recycled_e", // 回收能量
        "e_shd_up",
        "e_bind_bomb", // 禁锢爆弹
        "e_infect", // 感染
        "e_sup_shield" // 能量护盾
    };

    public void Init()
    {
        // 因为字典中的东西是每次在 get 的时候才 Aqcuire 出来的
        // 但这里需要正确地自动维护
        // 所以在创建的时候手动添加一下甚至覆盖一下
        reload = Create("reload", 0f);
        // Create both registers each entry and returns the handle, and the handle is stored in the
        // matching field.
        target_fraction = Create<Fraction>("target_fraction", Fraction.NONE);
        sense_range = Create("sense_range", 0f);
        attack_range = Create("attack_range", 0f);
        attack_range_min = Create("attack_range_min", 0f);
        damage = Create("damage", 0f);
        crit_level = Create("crit_level", 0f);
        splash_level = Create("splash_level", 0f);
        aoe_size = Create("aoe_size", 0f);
        mul_target = Create("mul_target", 0f);
        mul_trigger = Create("mul_trigger", 0f);
        effect_rate = Create("effect_rate", 0f);
        effect_time = Create("effect_time", 0f);
        cost_unit_eng = Create("cost_unit_eng", 0f);
        cost_res_metal = Create("cost_res_metal", 0f);
        cost_res_eng = Create("cost_res_eng", 0f);
        // The two resource costs are stored under the keys cost_ammo and cost_eleball. These are
        // the keys SetData uses, not the field names.
        cost_res_ammo = Create("cost_ammo", 0f);
        cost_res_eleball = Create("cost_eleball", 0f);
        effect_stackable = Create<bool>("effect_stackable", false);
        burn_shd = Create("burn_shd", 0f);
        ignore_shd = Create<bool>("ignore_shd", false);

        // heal_rate and skill_affect_bd have no field and are reached only by name.
        // skill_affect_bd defaults to true, here and in SetData alike.
        Create("heal_rate", 0f);
        Create<bool>("skill_affect_bd", true);
        add_fire = Create("add_fire", 0f);
        add_slow = Create("add_slow", 0f);
        add_acid = Create("add_acid", 0f);
        add_daz = Create("add_daz", 0f);
        add_stuck = Create("add_stuck", 0f);

        foreach (var name in effect_names)
        {
            Create(name, 0f);
        }
    }

    public void SetData(SD_Weapon sd_)
    {
        sd = sd_;

        // Each default comes either from a column of the row or from a parameter object with a
        // stated fallback. smn_life and delay_time fall back to -1 and have no entry in Init.
        Acquire<float>("damage").SetDefaultValue(sd.dam);
        Acquire<float>("reload").SetDefaultValue(sd.reload);
        Acquire<float>("aoe_size").SetDefaultValue(sd.po_reloader.GetAsFloat("aoe_size", 0));
        Acquire<Fraction>("target_fraction").SetDefaultValue(sd.target);
        Acquire<float>("sense_range").SetDefaultValue(sd.sense_range);
        Acquire<float>("attack_range").SetDefaultValue(sd.attack_range);
        Acquire<float>("attack_range_min").SetDefaultValue(sd.po_reloader.GetAsFloat("attack_range_min", 0));
        Acquire<float>("cost_unit_eng").SetDefaultValue(sd.po_reloader.GetAsFloat("cost_unit_eng", 0));
        Acquire<float>("cost_res_metal").SetDefaultValue(sd.po_reloader.GetAsFloat("cost_res_metal", 0));
        Acquire<float>("cost_res_eng").SetDefaultValue(sd.po_reloader.GetAsFloat("cost_res_eng", 0));
        Acquire<float>("cost_ammo").SetDefaultValue(sd.po_reloader.GetAsFloat("cost_ammo", 0));
        Acquire<float>("cost_eleball").SetDefaultValue(sd.po_reloader.GetAsFloat("cost_eleball", 0));
        Acquire<float>("effect_time").SetDefaultValue(sd.po_main.GetAsFloat("effect_time", 0));
        Acquire<bool>("effect_stackable").SetDefaultValue(sd.po_main.GetAsBool("effect_stackable", false));
        Acquire<float>("heal_rate").SetDefaultValue(sd.po_main.GetAsFloat("heal_rate", 0));
        Acquire<bool>("skill_affect_bd").SetDefaultValue(sd.po_main.GetAsBool("skill_affect_bd", true));
        Acquire<bool>("ignore_shd").SetDefaultValue(sd.po_main.GetAsBool("ignore_shd", false));
        Acquire<float>("smn_life").SetDefaultValue(sd.po_main.GetAsFloat("smn_life", -1));
        Acquire<float>("delay_time").SetDefaultValue(sd.po_main.GetAsFloat("delay_time", -1));

        // ignore_shd and aoe_size receive a default twice. aoe_size first takes the reloader's
        // value above and then the main object's value here, and the later call is applied last
        // even when the main object falls back to 0.
        ignore_shd.SetDefaultValue(sd.po_main.GetAsBool("ignore_shd", false));
        splash_level.SetDefaultValue(sd.po_main.GetAsFloat("splash", 0f));
        aoe_size.SetDefaultValue(sd.po_main.GetAsFloat("aoe_size", 0f));
        mul_trigger.SetDefaultValue(sd.po_main.GetAsFloat("mul_trigger", 0f));
        mul_target.SetDefaultValue(sd.po_main.GetAsFloat("mul_target", 0f));
        // effect_rate falls back to 1, so a weapon without that parameter applies its effects at
        // full rate, unlike the other fallbacks of 0.
        effect_rate.SetDefaultValue(sd.po_main.GetAsFloat("effect_rate", 1f));

        add_fire.SetDefaultValue(sd.po_main.GetAsFloat("add_fire", 0f));
        add_slow.SetDefaultValue(sd.po_main.GetAsFloat("add_slow", 0f));
        add_acid.SetDefaultValue(sd.po_main.GetAsFloat("add_acid", 0f));
        add_daz.SetDefaultValue(sd.po_main.GetAsFloat("add_daz", 0f));
        add_stuck.SetDefaultValue(sd.po_main.GetAsFloat("add_stuck", 0f));

        burn_shd.SetDefaultValue(sd.po_main.GetAsFloat("burn_shd", 0f));

        foreach (var name in effect_names)
        {
            Acquire<float>(name).SetDefaultValue(sd.po_main.GetAsFloat(name, 0f));
        }
    }

    /// <summary>
    /// Copies the row and command references but not owner_unit, skill or the target fraction and
    /// mask. Keys missing here are first added as compressed duplicates of the other's values.
    /// Every key of the other is then copied as compressed, and keys found only in this object are
    /// left unchanged.
    /// </summary>
    public void CopyFrom(WeaponData other)
    {
        sd = other.sd;
        cmd = other.cmd;

        foreach(var kp in other.dic_values)
        {
            if (!dic_values.ContainsKey(kp.Key))
            {
                dic_values.Add(kp.Key, kp.Value.CreateCompressedDulplicate());
            }

            dic_values[kp.Key].CopyAsCompressed(kp.Value);
        }
    }
}
