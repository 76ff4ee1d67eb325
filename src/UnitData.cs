/*
 * Holds a unit's modifiable stats as named SuperValues registered with the SuperObject base, and
 * mirrors seven of them into layered effects on an EffectHost. Init must run first to create every
 * value with its starting default. SetData then replaces the defaults of most values from sd, and
 * CopyFrom copies each value from another instance. UpdateEffect compares each core stat with the
 * value it last applied. On a change, it sets the layer count of the effect of that name to the
 * stat cut to an integer.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitData:SuperObject
{
    public SD_UNIT sd;

    public SuperValue<float> max_hp;
    public SuperValue<float> max_shd;
    public SuperValue<float> max_eng;

    public SuperValue<bool> targetable;
    public SuperValue<float> extra_attract;

    public SuperValue<float> hurt_dam_mul;


    public SuperValue<float> move_speed;
    public SuperValue<float> general_speed_mul;


    public SuperValue<float> atk_speed_mul;

    public SuperValue<float> atk;
    public SuperValue<float> crit;
    public SuperValue<float> def;
    public SuperValue<float> evade;
    public SuperValue<float> heal;
    public SuperValue<float> steal_hp;
    public SuperValue<float> counter_attack;
    public SuperValue<float> revive;
    public SuperValue<float> model_id;
    public SuperValue<float> visual_scale;



    public SuperValue<float> gen_power_zone;
    public SuperValue<bool> req_power_zone;
    public SuperValue<bool> spawner;
    public SuperValue<bool> telepoint;

    /// <summary>
    /// Value last applied for each core stat. All start at 0, so a stat that stays 0 never touches
    /// its effect.
    /// </summary>
    public float last_atk;
    public float last_crit ;
    public float last_def ;
    public float last_evade;
    public float last_heal ;
    public float last_steal_hp ;
    public float last_counter_attack ;

    /// <summary>
    /// Shared by every UnitData; caches effect definitions by name after the first successful
    /// lookup.
    /// </summary>
    protected static Dictionary<string, SD_Effect> dic_core_eff = new Dictionary<string, SD_Effect>();

    public void Init()
    {
        // Its minimum is set to 1, unlike the other values.
        max_hp = Create<float>("max_hp", 1).SetMin(1);
        max_shd = Create<float>("max_shd", 1);
        max_eng = Create<float>("max_eng", 1);
        targetable= Create<bool>("targetable", true);
        extra_attract = Create<float>("extra_attract", 0);
        hurt_dam_mul = Create<float>("hurt_dam_mul",1);


        move_speed = Create<float>("move_speed", 0);
        general_speed_mul = Create<float> ("general_speed_mul",1);


        atk_speed_mul  = Create<float> ("atk_speed_mul",1);
        atk = Create<float>("atk", 0);
        crit = Create<float>("crit", 0);
        def = Create<float>("def", 0);
        evade = Create<float>("evade", 0);
        heal = Create<float>("heal", 0);
        steal_hp = Create<float>("steal_hp", 0);
        counter_attack = Create<float>("counter_attack", 0);
        revive = Create<float> ("revive",0);
        model_id = Create<float>("model_id", 0);
        visual_scale = Create<float>("visual_scale", 1);



        gen_power_zone = Create<float>("gen_power_zone", 0);
        req_power_zone = Create<bool>("req_power_zone", false);
        spawner = Create<bool>("spawner", false);
        telepoint = Create<bool>("telepoint", false);
    }

    public void SetData(SD_UNIT sd_)
    {
        sd = sd_;
        // Only these values take defaults from sd. atk, crit, heal, targetable, extra_attract,
        // hurt_dam_mul and the two speed multipliers keep their Init defaults.
        Acquire<float>("max_hp").SetDefaultValue(sd.hp);
        Acquire<float>("max_shd").SetDefaultValue(sd.shd);
        Acquire<float>("max_eng").SetDefaultValue(sd.eng);
        Acquire<float>("move_speed").SetDefaultValue(sd.mov_speed);

        Acquire<float>("def").SetDefaultValue(sd.def);
        // Optional entries from sd.main, read with the same fallbacks Init uses.
        Acquire<float>("evade").SetDefaultValue(sd.main.GetAsFloat("evade",0));
        Acquire<float>("counter_attack").SetDefaultValue(sd.main.GetAsFloat("counter_attack",0));
        Acquire<float>("revive").SetDefaultValue(sd.main.GetAsFloat("revive", 0));
        Acquire<float>("model_id").SetDefaultValue(sd.main.GetAsFloat("model_id", 0));
        Acquire<float>("visual_scale").SetDefaultValue(sd.main.GetAsFloat("visual_scale", 1));


        Acquire<float>("steal_hp").SetDefaultValue(sd.main.GetAsFloat("steal_hp", 0));
        Acquire<float>("gen_power_zone").SetDefaultValue(sd.main.GetAsFloat("gen_power_zone", 0));
        Acquire<bool>("req_power_zone").SetDefaultValue(sd.main.GetAsBool("req_power_zone", false));
        Acquire<bool>("spawner").SetDefaultValue(sd.main.GetAsBool("spawner", false));
        Acquire<bool>("telepoint").SetDefaultValue(sd.main.GetAsBool("telepoint", false));
    }

    public void CopyFrom(UnitData other)
    {
        sd = other.sd;
        // Iterates this object's keys and indexes other with each one, so both must have been
        // built by Init with the same names.
        foreach(var key in dic_values.Keys)
        {
            var my_sv = dic_values[key];
            var their_sv = other.dic_values[key];
            my_sv.CopyAsCompressed(their_sv);
        }
    }

    public void UpdateEffect(EffectHost host)
    {
        // Each stat is pushed only when it differs from its last applied value, and is recorded
        // right after.
        if ((last_atk) != atk.value)
        {
            UpdateCoreValue(host, atk, "ATK");
            last_atk = atk.value;
        }
        if ((last_crit) != crit.value)
        {
            UpdateCoreValue(host, crit, "CRIT");
            last_crit = crit.value;
        }
        if ((last_def) != def.value)
        {
            UpdateCoreValue(host, def, "DEF");
            last_def = def.value;
        }

        if ((last_evade) != evade.value)
        {
            UpdateCoreValue(host, evade,"EVADE");
            last_evade = evade.value;
        }
        if ((last_heal) != heal.value)
        {
            UpdateCoreValue(host, heal, "HEAL");
            last_heal = heal.value;
        }
        if ((last_steal_hp) != steal_hp.value)
        {
            UpdateCoreValue(host, steal_hp, "STEAL_HP");
            last_steal_hp = steal_hp.value;
        }
        if ((last_counter_attack) != counter_attack.value)
        {
            UpdateCoreValue(host, counter_attack, "COUNTER_ATTACK");
            last_counter_attack = counter_attack.value;
        }
    }

    void UpdateCoreValue(EffectHost host, SuperValue<float> sc, string effect_name)
    {
        SD_Effect sd;
        // A name missing from SDBase is not cached, so it is looked up again on every later
        // change.
        if (!dic_core_eff.TryGetValue(effect_name, out sd))
        {
            if (!SDBase<SD_Effect>.Has(effect_name))
            {
                return;
            }
            sd = SDBase<SD_Effect>.dic[effect_name];
            dic_core_eff.Add(effect_name, sd);
        }
        var eff =
            host.GetEffect(sd);
        // No effect and a zero stat leaves nothing to apply; otherwise the effect is added first.
        if (eff == null)
        {
            if (sc.value == 0)
            {
                return;
            }
            eff = host.AddUnitEffect_Layer(sd, null, (int)sc.value, false);
        }
        // The layer is the stat cut toward zero: 2.7 gives 2 and -1.5 gives -1. An existing effect
        // whose stat drops to 0 is kept with layer 0.
        eff.layer = (int)sc.value;
    }
}
