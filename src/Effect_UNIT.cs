/*
 * Defines unit selection and the concrete unit status effects. UnitSelector parses faction, unit
 * type, super type and race codes from a ParsableObject and filters units. GlobalUnitEffect uses
 * it to run per-unit hooks on matching units that already exist and on later creations and deaths.
 * Most UnitEffect subclasses read numbers from sd.main in OnStart, then either apply timed damage
 * or healing in OnUpdate, or add stat mods through AddMods, which OnLayerChange rebuilds by
 * clearing and adding again. Death-triggered effects subscribe to the target's EVENT_Die in
 * OnStart and unsubscribe in OnEnd.
 */
using System;
using System.Collections.Generic;
using System.Linq;
public struct UnitSelector
{
    public Fraction fr;
    public UNIT_TYPE type;
    public UnitSuperType super_type;
    public UNIT_RACE race;
    /// <summary>
    /// Maps short codes to enums: fr takes M, P or ALL; type takes BD, TR or ALL; super takes ALL,
    /// NORMAL or SUPER. An unrecognised or missing code leaves that field at its previous value,
    /// which for a new struct is the enum default; race falls back to NONE.
    /// </summary>
    public void LoadFrom(ParsableObject po)
    {
        string fr_str = po.GetAsString("fr", "");
        string type_str = po.GetAsString("type", "");
        string super_str = po.GetAsString("super", "");

        switch (fr_str)
        {
            case "M":
                fr = Fraction.MONSTER; 
                break;
            case "P":
                fr = Fraction.PLAYER;
                break;
            case "ALL":
                fr = Fraction.BOTH;
                break;
        }

        switch (type_str)
        {
            case "BD":
                type = UNIT_TYPE.BD;
                break;
            case "TR":
                type = UNIT_TYPE.TROOP;
                break;
            case "ALL":
                type = UNIT_TYPE.ALL;
                break;
        }

        switch (super_str)
        {
            case "ALL":
                super_type = UnitSuperType.ALL;
                break;

            case "NORMAL":
                super_type = UnitSuperType.NORMAL;
                break;
            case "SUPER":
                super_type = UnitSuperType.SUPER;
                break;
        }

        race = po.GetAsEnum<UNIT_RACE>("race", UNIT_RACE.NONE);
    }
    /// <summary>
    /// A unit passes when each criterion that is set matches, with BOTH, ALL and NONE acting as
    /// wildcards for faction, type and race. Example: fr PLAYER, type ALL and race NONE accept any
    /// player unit.
    /// </summary>
    public bool filterUnit(STG_Unit unit)
    {
        if (fr != Fraction.BOTH && fr != unit.fraction)
        {
            return false;
        }
        if(type != UNIT_TYPE.ALL && type != unit.sd.unit_type)
        {
            return false;
        }
        if (race != UNIT_RACE.NONE && race != unit.sd.unit_race)
        {
            return false;
        }
        return true;
    }
}

/// <summary>
/// 给符合条件的单位添加效果
/// </summary>
public class GlobalUnitEffect : Effect
{
    public UnitSelector unit_selector;
    /// <summary>
    /// Applies PerUnitStart to units that already match, then listens for creations and deaths so
    /// later units are handled too; OnEnd removes both handlers.
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();
        unit_selector = new UnitSelector();
        unit_selector.LoadFrom(sd.main);
        List<STG_Unit> ls = STG.self.unit_manager.GetUnitWith(unit_selector);

        foreach (var item in ls)
        {
            PerUnitStart(item);
        }

        STG.self.unit_manager.EVENT_UNIT_CREATE += OnUnitCreate;
        STG.self.unit_manager.EVENT_UNIT_DIE += OnUnitDie;
    }

    public override void OnEnd()
    {
        base.OnEnd();

        STG.self.unit_manager.EVENT_UNIT_CREATE -= OnUnitCreate;
        STG.self.unit_manager.EVENT_UNIT_DIE -= OnUnitDie;
    }

    public void OnUnitCreate(STG_Unit unit)
    {
        if (unit_selector.filterUnit(unit))
        {
            PerUnitStart(unit);
        }
    }

    /// <summary>
    /// Deaths are filtered by the same selector that creations use.
    /// </summary>
    public void OnUnitDie(STG_Unit unit)
    {
        if (unit_selector.filterUnit(unit))
        {
            PerUnitDie(unit);
        }
    }

    public virtual void PerUnitStart(STG_Unit unit)
    {

    }

    public virtual void PerUnitDie(STG_Unit unit)
    {

    }
}

/// <summary>
/// 实现 单位身上的 burn
/// </summary>
public class Effect_UNIT_BURNING : UnitEffect
{
    /// <summary>
    /// 燃烧时单位损失HP量
    /// </summary>
    float dam_per_time;
    float dam_value;
    float timer;
    float interval = 0.2f;


    public override void OnStart()
    {
        base.OnStart();
        dam_per_time = 0f;
        if (sd.main.Has("dam"))
        {
            dam_per_time = sd.main.GetAsFloat("dam", 0f);
        }
    }

    /// <summary>
    /// Deals dam × layer every 0.2 s of game time, and subtracting the interval keeps leftover
    /// time. There is at most one tick per update, so a long frame is caught up over the frames
    /// that follow. Example: dam 2 at layer 3 gives 6 per tick, 30 per second.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        timer += STG.game_delta_time;
        if (timer > interval)
        {
            timer -= interval;
            dam_value = dam_per_time * layer;
            STG.self.Damage(null,target, dam_value,true,false);
        }
    }

}

/// <summary>
/// 实现 单位身上的 shocked
/// </summary>
public class Effect_UNIT_SHOCKED : UnitEffect
{
    /// <summary>
    /// 触电时单位损失HP量
    /// </summary>
    float dam_per_time;
    float dam_value;
    float timer;

    float interval = 3f;

    public override void OnStart()
    {

        base.OnStart();
        dam_per_time = 0f;
        if (sd.main.Has("dam"))
        {
            dam_per_time = sd.main.GetAsFloat("dam", 0f);
        }
    }

    /// <summary>
    /// Uses the same tick scheme as burning but every 3 s: dam 5 at layer 2 deals 10 every three
    /// seconds.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        timer += STG.game_delta_time;
        if (timer > interval)
        {
            timer -= interval;
            dam_value = dam_per_time * layer;
            STG.self.Damage(null, target, dam_value,true,false);
        }
    }

}
public class Effect_UNIT_DamageByPercent : UnitEffect
{
    /// <summary>
    /// 每秒单位损失HP量 , 用百分比
    /// </summary>
    float dam_percent_per_sec;
    float dam_value;
    float timer;
    float interval = 0.5f;

    public override void OnStart()
    {

        base.OnStart();
        dam_percent_per_sec = 0f;
        if (sd.main.Has("dam_percent"))
        {
            dam_percent_per_sec = sd.main.GetAsFloat("dam_percent", 0f);
        }
    }

    /// <summary>
    /// Every 0.5 s deals dam_percent percent of max HP per second times the interval. The amount is
    /// quartered for BD units and credited to the source's wp_data when there is a source; layer is
    /// not used. Example: dam_percent 4 with max HP 200 gives 4 per tick, or 1 on a BD unit.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        timer += STG.game_delta_time;
        if (timer >= interval)
        {
            timer -= interval;
            dam_value = dam_percent_per_sec * 0.01f * target.unit_data.max_hp.value * interval;
            if (target.sd.unit_type == UNIT_TYPE.BD)
            {
                dam_value *= 0.25f;
            }

            if(source != null)
            {
                STG.self.Damage(source.wp_data, target, dam_value, true, false);
            }
            else
            {
                STG.self.Damage(null, target, dam_value, true, false);
            }
            
        }
    }

}

/// <summary>
/// 实现 单位身上的 slow
/// </summary>
public class Effect_UNIT_SLOW : UnitEffect
{
    float atk_slow_rate;
    float move_slow_rate;
    public override void OnStart()
    {

        base.OnStart();
        atk_slow_rate = sd.main.GetAsFloat("atk_slow_rate", 0f);
        move_slow_rate = sd.main.GetAsFloat("move_slow_rate", 0f);
        AddMods();
    }

    /// <summary>
    /// Both slows grow by 0.1 per layer and are clamped to 0–1: rate 0.2 at layer 3 gives 0.5, and
    /// rate 0.8 at layer 5 gives 1.3, clamped to 1. Move speed takes a MUL mod, while attack and
    /// general speed take ADD mods of the negated attack slow.
    /// </summary>
    void AddMods()
    {
        if(target == null)
        {
            return;
        }
        float atk_slow = UnityEngine.Mathf.Clamp01(atk_slow_rate + 0.1f*layer);
        float move_slow = UnityEngine.Mathf.Clamp01(move_slow_rate + 0.1f * layer);
        target.unit_data.move_speed.CreateMod(ModAction.MUL, -1f*move_slow, mods);
        target.unit_data.atk_speed_mul.CreateMod(ModAction.ADD, -1f*atk_slow, mods);
        target.unit_data.general_speed_mul.CreateMod(ModAction.ADD, -1f*atk_slow, mods);
    }

    /// <summary>
    /// Rebuilds rather than adds, so mods never stack across layer changes; the other layered
    /// effects below follow the same pattern.
    /// </summary>
    public override void OnLayerChange()
    {
        base.OnLayerChange();
        ClearMODS();
        AddMods();
    }
}

public class Effect_UNIT_FROZEN : UnitEffect
{
    float extra_dam;
    public override void OnStart()
    {
        base.OnStart();
        extra_dam = sd.main.GetAsFloat("extra_dam", 0f);
        AddMods();
        target.EVENT_HURT_BEFORE += OnHurtBefore;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_HURT_BEFORE -= OnHurtBefore;
    }

    /// <summary>
    /// Adds extra_dam to every incoming hit through the ref value; subscribed in OnStart and
    /// removed in OnEnd.
    /// </summary>
    void OnHurtBefore(ref STG_Unit arg0,ref STG_Unit arg1,ref float arg2)
    {
        arg2 += extra_dam;
    }

    /// <summary>
    /// Fixed -1 mods that do not depend on layer; with no OnLayerChange override they stay as
    /// created until OnEnd clears them.
    /// </summary>
    void AddMods()
    {
        if(target == null)
        {
            return;
        }
        target.unit_data.move_speed.CreateMod(ModAction.MUL, -1f, mods);
        target.unit_data.atk_speed_mul.CreateMod(ModAction.ADD, -1f, mods);
        target.unit_data.general_speed_mul.CreateMod(ModAction.ADD, -1f, mods);
    }
}

public class Effect_UNIT_ACID : UnitEffect
{

    float dam_add_rate;
    float move_slow_rate;
    public override void OnStart()
    {

        base.OnStart();
        dam_add_rate = sd.main.GetAsFloat("dam_add_rate", 0f);
        move_slow_rate = sd.main.GetAsFloat("move_slow_rate", 0f);
        AddMods();
    }

    /// <summary>
    /// The damage-taken multiplier rises by dam_add_rate per layer (rate 0.1 at layer 3 adds 0.3),
    /// while the move slow is not scaled by layer.
    /// </summary>
    void AddMods()
    {
        if (target == null || target.dead)
        {
            return;
        }
        target.unit_data.hurt_dam_mul.CreateMod(ModAction.ADD, dam_add_rate * layer, mods);
        target.unit_data.move_speed.CreateMod(ModAction.MUL, - move_slow_rate, mods);
    }

    public override void OnLayerChange()
    {
        base.OnLayerChange();
        ClearMODS();
        AddMods();
    }
}

public class Effect_UNIT_WEAK : UnitEffect
{
    float atk_remove;
    float atk_speed_down;

    public override void OnStart()
    {
        base.OnStart();
        atk_remove = sd.main.GetAsFloat("atk_remove",0f);
        atk_speed_down = sd.main.GetAsFloat("atk_speed_down", 0f);
        AddMods();
        UnityEngine.Debug.Log("weak started: "+ layer);
    }

    /// <summary>
    /// Attack and attack speed both drop linearly with layer: atk_remove 5 at layer 2 gives -10
    /// attack.
    /// </summary>
    void AddMods()
    {
        if (target == null || target.dead)
        {
            return;
        }
        target.unit_data.atk.CreateMod(ModAction.ADD, -1f * atk_remove * layer, mods);
        target.unit_data.atk_speed_mul.CreateMod(ModAction.ADD, -1f * atk_speed_down * layer, mods);
    }

    public override void OnLayerChange()
    {
        base.OnLayerChange();
        ClearMODS();
        AddMods();
        UnityEngine.Debug.Log("weak layer_changed: " + layer);
    }
}


public class Effect_UNIT_SPEED_UP : UnitEffect
{
    float value;

    public override void OnStart()
    {
        base.OnStart();
        value = sd.main.GetAsFloat("value", 0f);
        AddMods();
    }

    /// <summary>
    /// Attack speed rises by value per layer: 0.1 at layer 3 adds 0.3.
    /// </summary>
    void AddMods()
    {
        if (target == null || target.dead)
        {
            return;
        }

        target.unit_data.atk_speed_mul.CreateMod(ModAction.ADD, value * layer, mods);
    }

    public override void OnLayerChange()
    {
        base.OnLayerChange();
        ClearMODS();
        AddMods();
    }
}

public class Effect_UNIT_WP_GROW : UnitEffect
{
    float atk_add;
    float interval;
    float timer;
    float circles;

    public override void OnStart()
    {
        base.OnStart();
        atk_add = sd.main.GetAsFloat("atk_add", 0f);
        interval = sd.main.GetAsFloat("interval", 0f);
    }

    /// <summary>
    /// Each time interval elapses, circles grows by one and the attack mod is replaced with atk_add
    /// × circles, so attack climbs in steps: atk_add 3 gives +3, then +6, then +9. With no interval
    /// key the interval is 0, so this fires on every update.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();

        timer += STG.game_delta_time;
        if(timer >= interval)
        {
            timer -= interval;
            circles ++;

            ClearMODS();
            AddMods();
        }

    }

    void AddMods()
    {
        VEffect.CreateAtUnit("U_LEVELUP", target);
        if (target == null || target.dead)
        {
            return;
        }

        target.unit_data.atk.CreateMod(ModAction.ADD, atk_add * circles, mods);


    }
}


public class Effect_UNIT_ATK_UP : UnitEffect
{
    float atk_add;

    public override void OnStart()
    {
        base.OnStart();
        atk_add = sd.main.GetAsFloat("atk_add", 0f);
        AddMods();
    }

    /// <summary>
    /// Scales by layer only for the LAYER and LAYER_PASS time types; other time types apply a flat
    /// atk_add.
    /// </summary>
    void AddMods()
    {
        if(target == null || target.dead)
        {
            return;
        }
        if(sd.time_type == EffectTimeType.LAYER || sd.time_type == EffectTimeType.LAYER_PASS)
        {
            target.unit_data.atk.CreateMod(ModAction.ADD, atk_add * layer, mods);
        }
        else
        {
            target.unit_data.atk.CreateMod(ModAction.ADD, atk_add, mods);
        }
    }

    public override void OnLayerChange()
    {
        base.OnLayerChange();
        ClearMODS();
        AddMods();
    }
}

public class Effect_UNIT_BattleTest : UnitEffect
{
    float timer;
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_HURT_BEFORE += OnHurt;
    }

    /// <summary>
    /// Logs every incoming hit with Unity's Time.time. The update sums those hits over the last 30,
    /// 10, 5 and 1 seconds every 0.5 s, timed by Unity's deltaTime rather than the game delta time
    /// the other effects use.
    /// </summary>
    void OnHurt(ref STG_Unit arg0, ref STG_Unit u, ref float dam)
    {
        dam_history.Add(new Tuple<float, float>(UnityEngine.Time.time, dam));
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        timer += UnityEngine.Time.deltaTime;
        if(timer > 0.5f)
        {
            timer -= 0.5f;



            float total_dam = 0f;
            foreach (var item in dam_history)
            {
                if(UnityEngine.Time.time - item.First < 30f)
                {
                    total_dam += item.Second;
                }
            }

            float dam_last_10 = 0f;
            foreach (var item in dam_history)
            {
                if (UnityEngine.Time.time - item.First < 10f)
                {
                    dam_last_10 += item.Second;
                }
            }

            float dam_last_5 = 0f;
            foreach (var item in dam_history)
            {
                if (UnityEngine.Time.time - item.First < 5f)
                {
                    dam_last_5 += item.Second;
                }
            }

            float dam_last_1 = 0f;
            foreach (var item in dam_history)
            {
                if (UnityEngine.Time.time - item.First < 1f)
                {
                    dam_last_1 += item.Second;
                }
            }
        }

    }

    List<Tuple<float,float>> dam_history = new List<Tuple<float, float>>();
}

public class Effect_UNIT_COUNTER_UP : UnitEffect
{
    float value;

    public override void OnStart()
    {
        base.OnStart();
        value = sd.main.GetAsFloat("value", 0f);
        AddMods();
    }

    /// <summary>
    /// The value does not depend on layer, so a layer change rebuilds the same mod.
    /// </summary>
    void AddMods()
    {
        if (target == null || target.dead)
        {
            return;
        }
       
        target.unit_data.counter_attack.CreateMod(ModAction.ADD, value , mods);
    }

    public override void OnLayerChange()
    {
        base.OnLayerChange();
        ClearMODS();
        AddMods();
    }
}

public class Effect_UNIT_DEF_UP : UnitEffect
{
    float def_add;

    public override void OnStart()
    {
        base.OnStart();
        def_add = sd.main.GetAsFloat("def_add", 0f);
        AddMods();
    }

    /// <summary>
    /// Follows the same layer rule as the attack bonus: def_add 2 at layer 4 gives +8 under a
    /// layered time type, and +2 otherwise.
    /// </summary>
    void AddMods()
    {
        if (target == null || target.dead)
        {
            return;
        }
        if (sd.time_type == EffectTimeType.LAYER || sd.time_type == EffectTimeType.LAYER_PASS)
        {
            target.unit_data.def.CreateMod(ModAction.ADD, def_add * layer, mods);
        }
        else
        {
            target.unit_data.def.CreateMod(ModAction.ADD, def_add, mods);
        }
    }

    public override void OnLayerChange()
    {
        base.OnLayerChange();
        ClearMODS();
        AddMods();
    }
}

public class Effect_UNIT_SHD_UP : UnitEffect
{
    float shd_add;

    public override void OnStart()
    {
        base.OnStart();
        shd_add = sd.main.GetAsFloat("shd_add", 0f);
        AddMods();
    }

    /// <summary>
    /// Adds to max shield under the same layer rule as the attack bonus.
    /// </summary>
    void AddMods()
    {
        if (target == null || target.dead)
        {
            return;
        }
        if (sd.time_type == EffectTimeType.LAYER || sd.time_type == EffectTimeType.LAYER_PASS)
        {
            target.unit_data.max_shd.CreateMod(ModAction.ADD, shd_add * layer, mods);
        }
        else
        {
            target.unit_data.max_shd.CreateMod(ModAction.ADD, shd_add, mods);
        }
    }

    public override void OnLayerChange()
    {
        base.OnLayerChange();
        ClearMODS();
        AddMods();
    }
}

public class Effect_UNIT_EVADE_UP : UnitEffect
{
    float evade_add;

    public override void OnStart()
    {
        base.OnStart();
        evade_add = sd.main.GetAsFloat("evade_add", 0f);
        AddMods();
    }

    /// <summary>
    /// Adds evade under the same layer rule as the attack bonus.
    /// </summary>
    void AddMods()
    {
        if (target == null || target.dead)
        {
            return;
        }
        if (sd.time_type == EffectTimeType.LAYER || sd.time_type == EffectTimeType.LAYER_PASS)
        {
            target.unit_data.evade.CreateMod(ModAction.ADD, evade_add * layer, mods);
        }
        else
        {
            target.unit_data.evade.CreateMod(ModAction.ADD, evade_add, mods);
        }
    }

    public override void OnLayerChange()
    {
        base.OnLayerChange();
        ClearMODS();
        AddMods();
    }
}

public class Effect_UNIT_TRIGGER_UP : UnitEffect
{
    float value;

    public override void OnStart()
    {
        base.OnStart();
        value = sd.main.GetAsFloat("value", 0f);
        AddMods();
    }

    void AddMods()
    {
        if (target == null || target.dead)
        {
            return;
        }
        // Only units with weapon data get the trigger mod; for other units the effect adds
        // nothing.
        if(target.wp_data != null)
        {
            target.wp_data.mul_trigger.CreateMod(ModAction.ADD, value, mods);
        }
    }

    public override void OnLayerChange()
    {
        base.OnLayerChange();
        ClearMODS();
        AddMods();
    }
}

public class Effect_UNIT_HP_UP : UnitEffect
{
    float value;

    public override void OnStart()
    {
        base.OnStart();
        value = sd.main.GetAsFloat("value", 0f);
        AddMods();
    }

    /// <summary>
    /// A flat max HP bonus that does not depend on layer.
    /// </summary>
    void AddMods()
    {
        if (target == null || target.dead)
        {
            return;
        }

        target.unit_data.max_hp.CreateMod(ModAction.ADD, value, mods);

 
    }

    public override void OnLayerChange()
    {
        base.OnLayerChange();
        ClearMODS();
        AddMods();
    }
}

public class Effect_UNIT_HEAL : UnitEffect
{

    float heal_percent_per_sec;
    float heal_value;

    public override void OnStart()
    {

        base.OnStart();
        heal_percent_per_sec = sd.main.GetAsFloat("heal_percent", 0f); 

    }

    /// <summary>
    /// Heals continuously at heal_percent percent of max HP per second, scaled by game delta time
    /// and layer. Example: heal_percent 5, max HP 100 and layer 2 heal 10 HP per second.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        heal_value = heal_percent_per_sec * target.unit_data.max_hp.value * 0.01f * STG.game_delta_time;
        STG.self.Heal(source, target, heal_value*layer);
    }


}
public class Effect_UNIT_INFECTED : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_Die += OnDie;
    }
    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_Die -= OnDie;
    }
    /// <summary>
    /// When the target dies, spawns a unit whose id is chosen by layer, with layers other than 1–3
    /// taking the default case. The unit is placed 0.5 away from the body in a random direction, on
    /// the fraction GetTargetFraction gives for the target's fraction and ENEMY, with max_life_time
    /// and life_time set to 15.
    /// </summary>
    void OnDie(STG_Unit unit)
    {
        bool station = false;
        if (sd.main.Has("station"))
        {
            station = sd.main.GetAsBool("station", false);
        }

        float num = 1f;
        if (sd.main.Has("num"))
        {
            num = sd.main.GetAsFloat("num", 1f);
        }

        string spit = "";
        switch (layer)
        {
            case 1:
                spit = "T_BUG_SPIT_SMALL";
                break;
            case 2:
                spit = "T_BUG_SPIT";
                break;
            case 3:
                spit = "T_BUG_SPIT2";
                break;
            default:
                spit = "T_BUG_SPIT_ELITE";
                break;
        }

        UnityEngine.Vector3 v = unit.transform.position + (UnityEngine.Vector3)UnityEngine.Random.insideUnitCircle.normalized * 0.5f;
        STG_Unit u = STG.self.CreateUnitFromSD(spit, v, ConstData.GetTargetFraction(target.fraction,Fraction.ENEMY));
        u.max_life_time = 15;
        u.life_time = u.max_life_time;
    }
}

/// <summary>
/// 敌人死亡后 , 回收掉落的 资源
/// </summary>
public class Effect_UNIT_RECYCLED : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_Die += OnDie;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_Die -= OnDie;
    }


    /// <summary>
    /// Random.value lies in 0–1, so the reward is granted when it is at most pb + 0.2 × layer: pb
    /// 0.3 at layer 1 gives a 50% chance, and the default pb of 2 always passes. The value is
    /// scaled by layer and added to metal or eng depending on type, while other types add nothing.
    /// In every case the effect marks itself for removal.
    /// </summary>
    public void OnDie(STG_Unit unit)
    {
        string type = sd.main.GetAsString("type", "");
        float value = sd.main.GetAsFloat("value", 0f);
        float pb = sd.main.GetAsFloat("pb", 2f);

        if (UnityEngine.Random.value > pb + 0.2*layer)
        {
            tobedel = true;
            return;
        }

        value *= layer;

        string s_ = "";
        switch (type)
        {
            case "metal":
                STG.self.metal += value;
                s_ = ConstData.ToStrColor(value);
                break;
            case "eng":
                STG.self.eng += value;
                s_ = ConstData.ToStrColor(0f, 0f, value);
                break;
            default:
                break;
        }

        STG.self.GetFloatText().Show(s_, target.GetBodyCenter() + UnityEngine.Random.insideUnitCircle * 0.5f, 0.8f);

        tobedel = true;
    }
}

public class Effect_UNIT_REFUND : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_Die += OnDie;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_Die -= OnDie;
    }

    /// <summary>
    /// For units that have a cmd, refunds value percent of the unit's metal cost per layer: cost
    /// 200, value 25 and layer 2 give 100 metal.
    /// </summary>
    public void OnDie(STG_Unit unit)
    {
        float value = sd.main.GetAsFloat("value", 0f);
 
        value *= layer;

        if (unit.cmd != null)
        {
            float r = unit.unit_cost_metal * 0.01f * value;
            STG.self.metal += r;
            STG.self.GetFloatText().Show(ConstData.ToStrColor(r), target.GetBodyCenter() + UnityEngine.Random.insideUnitCircle * 0.5f, 0.8f);
        }

        // This calls only the base cleanup, which clears mods. The die handler is
        // unsubscribed in OnEnd.
        base.OnEnd();
    }
}
public class Effect_UNIT_BOMB_FUSED : UnitEffect
{

    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_Die += OnDie;
    }


    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_Die -= OnDie;
    }


    /// <summary>
    /// Builds a weapon id from wp_half_name and the layer capped at 5, so layer 7 uses the suffix
    /// _5. A missing id is logged and nothing fires; otherwise the weapon triggers at the target's
    /// position with no weapon data.
    /// </summary>
    void OnDie(STG_Unit unit)
    {
        int layer_ = UnityEngine.Mathf.Min(layer ,5);

        string wp_id = sd.main.GetAsString("wp_half_name", "") + "_" + layer_.ToString();

        if (!SDBase<SD_Weapon>.Has(wp_id, true))
        {
            UnityEngine.Debug.LogError($"SD_Weapon dont have {wp_id}");
            return;
        }

        SDBase<SD_Weapon>.dic[wp_id].TriggerAt((WeaponData)null, target.transform.position, 1f, null);

    }
}

    /// <summary>
    /// 被捕捉效果
    /// </summary>
public class Effect_UNIT_CATECHED : UnitEffect
{
    /// <summary>
    /// A SET mod pins move speed to 0; because it lives in mods, the ClearMODS call in OnEnd
    /// releases the unit.
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();
        target.unit_data.move_speed.CreateMod(ModAction.SET, 0f, mods);
    }
}

public class Effect_UNIT_Stationed : UnitEffect
{
    /// <summary>
    /// Each target except the hero unit is stationed with a value of 5.
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();
        if (STG.self.hero_unit != target)
        {
            target.SetAsStationed(5f);
        }
    }
}
