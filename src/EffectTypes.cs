/*
 * Defines effect classes for a Unity strategy game. Each one hooks the lifecycle methods OnStart,
 * OnUpdate, OnLayerChange and OnEnd that it inherits from UnitEffect, Effect, CmdEffect or
 * GlobalUnitEffect. Most of them change stats by calling CreateMod into the inherited mods list.
 * Those that depend on layer or source count call ClearMODS and then add their mods again, so old
 * and new mods do not stack. Several also subscribe to unit, command or GlobalEvent events in
 * OnStart and remove the same handlers in OnEnd. Shared game state lives on STG.self (metal, eng,
 * metal_income, building_units) and in STG.level_data.cpscript.cp_data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// While active, charges the player metal and eng once per game second. The target dies as soon as
/// either charge cannot be paid. A buff_level on the target's cmd multiplies both costs: metal 3
/// with buff_level 2 costs 6 per second.
/// </summary>
public class Effect_UNIT_EXIST_COST_RES : UnitEffect {
    private float metal;
    private float eng;
    private float timer;

    public override void OnStart() {
        base.OnStart();
        metal = sd.main.GetAsFloat("metal");
        eng = sd.main.GetAsFloat("eng");

        if(target.cmd != null && target.cmd.HasValue("buff_level")) {
            float lv = target.cmd.Get<float>("buff_level").value;
            metal *= lv;
            eng *= lv;
        }

        // Lowers the shown income by the scaled metal cost. OnEnd adds the same field back, and
        // only OnStart assigns it, so the two stay balanced.
        STG.self.metal_income -= metal;
    }

    public override void OnEnd() {
        base.OnEnd();

        STG.self.metal_income += metal;
    }

    public override void OnUpdate() {
        base.OnUpdate();

        timer += STG.game_delta_time;

        // Subtracting 1 instead of zeroing keeps the extra time, so a timer of 1.25 carries 0.25
        // into the next second. The test is strict, so exactly 1.0 waits one more frame.
        if(timer > 1) {
            timer--;

            if(metal > 0) {
                // Running short on metal kills the target and returns before the eng charge. If
                // metal is paid and eng then falls short, the metal already taken stays spent.
                if(STG.self.metal < metal) {
                    target.Die();
                    return;
                } else {
                    STG.self.metal -= metal;
                    STG.self.GetFloatText().Show(ConstData.Wrap_Metal("-" + metal.ToString()), target.transform.position, 0.8f);

                }
            }

            if(eng > 0) {
                if(STG.self.eng < eng) {
                    target.Die();
                    return;
                } else {
                    STG.self.eng -= eng;
                    STG.self.GetFloatText().Show(ConstData.Wrap_Eng("-" + eng.ToString()), target.transform.position, 0.8f);

                }
            }
        }
    }
}

/// <summary>
/// Queues a unit type when a player troop is trained from equipment, with a 50% chance. On the next
/// update it spawns a free copy of each queued type near the target.
/// </summary>
public class Effect_UNIT_CLONE_UNIT_BD : UnitEffect {
    List<SD_UNIT> job_list = new List<SD_UNIT>();

    public override void OnStart() {
        base.OnStart();

        SingletonCMN<GlobalEvent>.self.EVENT_TROOP_TRAINED_BY_EQ += OnUnitCreate;
    }


    private void OnUnitCreate(STG_Unit arg1, EqCmd arg2) {
        // Only player-faction troops qualify, and Random.Range(0f, 1f) < 0.5f gives the even
        // chance.
        if(arg1.fraction == Fraction.PLAYER && arg1.sd.unit_type == UNIT_TYPE.TROOP && UnityEngine.Random.Range(0f, 1f) < 0.5f) {
            job_list.Add(arg1.sd);
        }
    }

    public override void OnEnd() {
        base.OnEnd();

        SingletonCMN<GlobalEvent>.self.EVENT_TROOP_TRAINED_BY_EQ -= OnUnitCreate;

    }

    public override void OnUpdate() {
        base.OnUpdate();

        foreach(var i in job_list) {

            // Returning here skips the Clear below, so the whole list is kept for the next update.
            if(STG.self.unit_manager.IsPlayerTroopsFull()) {
                return;
            }

            // Spawns within radius 2 of the target (insideUnitCircle scaled by 2) and puts the new
            // unit in stationed mode with argument 0.
            STG_Unit.CreateUnit(i, Fraction.PLAYER, target.transform.position + ((Vector3)UnityEngine.Random.insideUnitCircle * 2)).SetAsStationed(0);
        }

        job_list.Clear();
    }
}

/// <summary>
/// Adds 1 to multi_cast while active. Rebuilding on a layer change adds the same +1 again, so the
/// bonus does not grow with layer.
/// </summary>
public class Effect_GLOBAL_MULTI_CAST : Effect {
    public override void OnStart() {
        base.OnStart();
        AddMods();
    }

    private void AddMods() {
        STG.level_data.cpscript.cp_data.multi_cast.CreateMod(ModAction.ADD, 1, mods);
    }

    public override void OnLayerChange() {
        base.OnLayerChange();
        ClearMODS();
        AddMods();
    }
}
/// <summary>
/// Adds 1 to multi_build, rebuilding on layer change without scaling by layer.
/// </summary>
public class Effect_GLOBAL_MULTI_BUILD : Effect {
    public override void OnStart() {
        base.OnStart();
        AddMods();
    }

    private void AddMods() {
        STG.level_data.cpscript.cp_data.multi_build.CreateMod(ModAction.ADD, 1, mods);
    }

    public override void OnLayerChange() {
        base.OnLayerChange();
        ClearMODS();
        AddMods();
    }
}
/// <summary>
/// Adds 1 to multi_train, rebuilding on layer change without scaling by layer.
/// </summary>
public class Effect_GLOBAL_MULTI_TRAIN : Effect {
    public override void OnStart() {
        base.OnStart();
        AddMods();
    }

    private void AddMods() {
        STG.level_data.cpscript.cp_data.multi_train.CreateMod(ModAction.ADD, 1, mods);
    }

    public override void OnLayerChange() {
        base.OnLayerChange();
        ClearMODS();
        AddMods();
    }
}
/// <summary>
/// Adds price_change times layer to the metal, oil and eng discounts. With price_change 0.1 at
/// layer 3, each discount gets +0.3. A missing key gives 0.
/// </summary>
public class Effect_GLOBAL_PRICE_DOWN : Effect {
    public override void OnStart() {
        base.OnStart();

        float v = sd.main.GetAsFloat("price_change", 0) * layer;
        STG.level_data.cpscript.cp_data.discount_metal.CreateMod(ModAction.ADD, v, mods);
        STG.level_data.cpscript.cp_data.discount_oil.CreateMod(ModAction.ADD, v, mods);
        STG.level_data.cpscript.cp_data.discount_eng.CreateMod(ModAction.ADD, v, mods);
    }

    public override void OnLayerChange() {
        base.OnLayerChange();
        // Clearing first removes the previous layer's three mods; without it the old and new
        // discounts would add together.
        ClearMODS();
        float v = sd.main.GetAsFloat("price_change", 0) * layer;
        STG.level_data.cpscript.cp_data.discount_metal.CreateMod(ModAction.ADD, v, mods);
        STG.level_data.cpscript.cp_data.discount_oil.CreateMod(ModAction.ADD, v, mods);
        STG.level_data.cpscript.cp_data.discount_eng.CreateMod(ModAction.ADD, v, mods);
    }
}
public class Effect_GLOBAL_INVINCE : Effect {
    public override void OnStart() {
        base.OnStart();

    }
}
/// <summary>
/// Base for buffs that come from nearby source units. It keeps a list of live sources in range and
/// removes itself from the host once none are left. When the number of sources changes it calls
/// OnLayerChange, so subclasses can rebuild their mods from source_units.Count.
/// </summary>
public class Effect_UNIT_Buff_Client : UnitEffect {

    public float distance;

    public List<STG_Unit> source_units = new List<STG_Unit>();
    /// <summary>
    /// Starting at -1 means the first update with at least one source always differs from the count
    /// and triggers a rebuild.
    /// </summary>
    int last_source_count = -1;

    public override void OnStart() {
        base.OnStart();
        if(source != null) {
            source_units.Add(source);
        }
    }

    public override void OnUpdate() {
        base.OnUpdate();

        // Walks backwards so RemoveAt does not shift unvisited entries.
        for(int i = source_units.Count - 1; i >= 0; i--) {
            var s = source_units[i];
            if(s == null || s.dead) {
                source_units.RemoveAt(i);
            } else {
                var dis = (target.transform.position - s.transform.position).magnitude;
                // A distance of -1 turns off the range check. Any other value, including the
                // field's default 0, drops sources farther away than it.
                if(distance != -1 && dis > distance) {
                    source_units.RemoveAt(i);
                }
            }
        }

        if(source_units.Count == 0) {
            host.RemoveEffect(this);
        } else {

            if(last_source_count != source_units.Count) {
                OnLayerChange();
                last_source_count = source_units.Count;
            }
        }
    }
}

/// <summary>
/// Adds value times the number of sources to a named float stat. The object key picks which data
/// holds it. For example, value 5 with 3 sources in range adds 15.
/// </summary>
public class Effect_UNIT_Buff_General : Effect_UNIT_Buff_Client {

    string object_type;
    string value_name;
    float value;
    public override void OnStart() {
        base.OnStart();

        object_type = sd.main.GetAsString("object");
        value_name = sd.main.GetAsString("value_name");
        value = sd.main.GetAsFloat("value");

        AddMods();
    }

    private void AddMods() {
        if(target == null || target.dead)
            return;

        // The string "wp" targets weapon data and is skipped when the unit has none. Any other
        // object string uses unit_data.
        if(object_type == "wp") {
            if(target.wp_data != null) {
                target.wp_data.Acquire<float>(value_name).CreateMod(ModAction.ADD, value * source_units.Count, mods);
            }
        } else {
            target.unit_data.Acquire<float>(value_name).CreateMod(ModAction.ADD, value * source_units.Count, mods);
        }
    }

    public override void OnLayerChange() {
        base.OnLayerChange();
        ClearMODS();
        AddMods();
    }
}
/// <summary>
/// Multiplies max_hp by the configured value while at least one source remains. The mod is rebuilt
/// when the source count changes but is not scaled by that count.
/// </summary>
public class Effect_UNIT_MoreHP : Effect_UNIT_Buff_Client {

    float value;

    public override void OnStart() {
        base.OnStart();

        value = sd.main.GetAsFloat("value");

        AddMods();
    }

    private void AddMods() {
        if(target == null || target.dead)
            return;

        target.unit_data.max_hp.CreateMod(ModAction.MUL, value, mods);
    }

    public override void OnLayerChange() {
        base.OnLayerChange();
        ClearMODS();
        AddMods();
    }
}
/// <summary>
/// Deals one burst of damage on start to every unit in a circle around the target. Radius, building
/// inclusion, faction and self-exclusion come from sd; values on link_cmd override them.
/// </summary>
public class Effect_DROP_BOOM : UnitEffect {

    /// <summary>
    /// Fixed buffer of 40. OverlapCircleNonAlloc fills at most this many, and further colliders in
    /// range are ignored.
    /// </summary>
    protected Collider2D[] cols = new Collider2D[40];

    string buff_fraction;
    bool buff_bd;
    float buff_radius;
    /// <summary>
    /// Only assigned from link_cmd's buff_level. Without that value it stays 0 and is passed to
    /// Damage as 0.
    /// </summary>
    float buff_level;
    bool no_self;

    public override void OnStart() {
        base.OnStart();
        buff_radius = (float)sd.main.GetAsFloat("radius", 7);
        buff_bd = sd.main.GetAsBool("bd", false);
        buff_fraction = sd.main.GetAsString("fraction");
        no_self = sd.main.GetAsBool("no_self");

        if(link_cmd != null) {
            if(link_cmd.HasValue("buff_radius")) {
                buff_radius = link_cmd.Get<float>("buff_radius").value;
            }

            if(link_cmd.HasValue("buff_bd")) {
                buff_bd = link_cmd.Get<bool>("buff_bd").value;
            }

            if(link_cmd.HasValue("buff_fraction")) {
                buff_fraction = link_cmd.Get<string>("buff_fraction").value;
            }
            if(link_cmd.HasValue("buff_level")) {
                buff_level = link_cmd.Get<float>("buff_level").value;
            }

        }
        DoDamage();
    }

    public virtual void DoDamage() {
        var mask = ConstData.GetLayerMask(target.fraction);
        // The mask defaults to the target's own faction. The strings PLAYER, MONSTER and BOTH
        // switch it, and any other value keeps the default.
        if(buff_fraction != "") {
            if(buff_fraction == "PLAYER")
                mask = ConstData.GetLayerMask(Fraction.PLAYER);
            else if(buff_fraction == "MONSTER")
                mask = ConstData.GetLayerMask(Fraction.MONSTER);
            else if(buff_fraction == "BOTH")
                mask = ConstData.GetLayerMask(Fraction.BOTH);
        }

        var cnt = Physics2D.OverlapCircleNonAlloc(
            target.transform.position, buff_radius, cols,
            mask);
        var buff = sd.main.GetAsString("buff");

        for(int i = 0; i < cnt; i++) {
            var c = cols[i];
            if(c == null) continue;

            var u = c.GetComponent<STG_Unit>();
            if(u) {
                if(no_self && u == target) continue;
                // Buildings are skipped unless bd is set.
                if(buff_bd == false && u.sd.unit_type == UNIT_TYPE.BD) continue;


                STG.self.Damage(null, u, buff_level, false);
            }
        }
    }
}

/// <summary>
/// Grants resources while its unit exists. The type string picks default amounts, and explicit keys
/// override them. Metal goes into metal_income and is also paid out each second by OnUpdate. Pop,
/// builders and max_eng are raised through mods. A coroutine shows one icon and text per granted
/// resource.
/// </summary>
public class Effect_UNIT_ResMachine : UnitEffect {

    string type;
    float income_metal;
    float income_pop;
    float income_builder;
    float income_eng;
    float timer;
    public override void OnStart() {
        base.OnStart();

        type = sd.main.GetAsString("type", "metal");
        // For example, "double_metal" gives 8 metal per second and "pop" gives 5 population. An
        // unknown type leaves every amount at 0.
        switch(type) {
            case "metal":
                income_metal = 4;
                break;
            case "double_metal":
                income_metal = 8;
                break;
            case "pop":
                income_pop = 5;
                break;
            case "builder":
                income_builder = 5;
                break;
            case "eng":
                income_eng = 5;
                break;
        }

        // Explicit keys win over the type default. Type "pop" with metal 2 yields both 5 pop and 2
        // metal income.
        if(sd.main.Has("metal")) {
            income_metal = sd.main.GetAsFloat("metal");
        }
        if(sd.main.Has("eng")) {
            income_eng = sd.main.GetAsFloat("eng");
        }
        if(sd.main.Has("pop")) {
            income_pop = sd.main.GetAsFloat("pop");
        }
        if(sd.main.Has("bd")) {
            income_builder = sd.main.GetAsFloat("bd");
        }

        // OnEnd subtracts the same income_metal, keeping metal_income balanced.
        STG.self.metal_income += income_metal;

        STG.self.max_pop.CreateMod(ModAction.ADD, income_pop, mods);
        STG.self.builders.CreateMod(ModAction.ADD, income_builder, mods);
        STG.self.max_eng.CreateMod(ModAction.ADD, income_eng, mods);

        StartCoroutine(proc_Display(), null, false);
        timer = 0;
    }

    /// <summary>
    /// Yields 0.3f before each resource with a positive amount, so icons and texts appear one after
    /// another in the order metal, eng, pop, builder.
    /// </summary>
    IEnumerator proc_Display() {
        if(income_metal > 0) {
            yield return 0.3f;
            STG.self.ui.fly_icon.DoFlyIcon(new Item(Item.ResType.METAL), target.GetBodyCenter(), null);

            FloatText.CreateFloatText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "metal_income") + "+" + Mathf.RoundToInt(income_metal),
                target.GetBodyHead(), 0.8f);
        }

        if(income_eng > 0) {
            yield return 0.3f;
            STG.self.ui.fly_icon.DoFlyIcon(new Item(Item.ResType.ENG), target.GetBodyCenter(), null);

            FloatText.CreateFloatText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "eng_income") + "+" + Mathf.RoundToInt(income_eng),
                target.GetBodyHead(), 0.8f);
        }


        if(income_pop > 0) {
            yield return 0.3f;
            STG.self.ui.fly_icon.DoFlyIcon(new Item(Item.ResType.POP), target.GetBodyCenter(), null);

            FloatText.CreateFloatText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "pop") + "+" + Mathf.RoundToInt(income_pop),
                target.GetBodyHead(), 0.8f);
        }

        if(income_builder > 0) {
            yield return 0.3f;
            STG.self.ui.fly_icon.DoFlyIcon(new Item(Item.ResType.BUILDER), target.GetBodyCenter(), null);

            FloatText.CreateFloatText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "builder") + "+" + Mathf.RoundToInt(income_builder),
                target.GetBodyHead(), 0.8f);
        }
    }

    public override void OnEnd() {
        base.OnEnd();

        STG.self.metal_income -= income_metal;
    }

    public override void OnUpdate() {
        base.OnUpdate();

        timer += STG.game_delta_time;

        // The timer resets to 0 only inside the metal branch, so any time past 1 is dropped: 1.02
        // becomes 0. With no metal income the timer just keeps growing.
        if(timer >= 1) {
            if(income_metal > 0) {
                STG.self.metal += income_metal;
                var txt = string.Format("<color=#F99223FF>+{0}</color>", Mathf.RoundToInt(income_metal));
                // The rich-text color tag colors the number, and STG.toWP converts the unit
                // position before the float text is shown.
                STG.self.GetFloatText().Show(txt, STG.toWP(target.transform.position), 0.8f);

                timer = 0;
            }
        }
    }
}
/// <summary>
/// Scales every damage the target deals by its current hp percent. If cur_hp_percent is 0.4, a hit
/// of 100 becomes 40.
/// </summary>
public class Effect_UNIT_HP_TO_DMG : UnitEffect {
    public override void OnStart() {
        base.OnStart();
        target.EVENT_CAUSE_DAMAGE_BEFORE += ScaleDamageByHp;
    }

    public override void OnEnd() {
        base.OnEnd();
        target.EVENT_CAUSE_DAMAGE_BEFORE -= ScaleDamageByHp;
    }

    private void ScaleDamageByHp(ref STG_Unit unit, ref float damage) {
        damage *= target.cur_hp_percent;
    }
}

/// <summary>
/// Raises a command's metal cost as it is used. The increase follows either the registered plus
/// pending unit count or, with with_use, the number of times the command has been used. Each event
/// that can change that count recomputes the price.
/// </summary>
public class Effect_CMD_PRICE_GROW : CmdEffect {
    private float per_add_num;
    private bool is_precent;
    private bool with_use = false;

    private SuperMod<float> sm;
    private int use_num;



    public override void OnStart() {
        base.OnStart();
        per_add_num = sd.main.GetAsFloat("num", 0);
        is_precent = sd.main.GetAsBool("precent", false);
        with_use = sd.main.GetAsBool("with_use", false);

        cmd.EVENT_CMD_USE += OnCMD_Use;

        cmd.EVENT_UNIT_CREATE += OnUnitCreateOrDie;
        cmd.EVENT_UNIT_DIE += OnUnitCreateOrDie;
        cmd.EVENT_BD_DELEGATE_DIE += OnUnitCreateOrDie;

        SingletonCMN<GlobalEvent>.self.EVENT_CMD_FORMAL_BUILD += OnCmdBuild;

        use_num = 0;

        if(is_precent) {
            // The mod starts at 0 and is kept in sm, so UpdatePrice can change its value in place
            // instead of creating new mods.
            sm = cmd.cost_metal.CreateMod(ModAction.MUL, 0, mods);
        } else {
            sm = cmd.cost_metal.CreateMod(ModAction.ADD, 0, mods);
        }
    }

    /// <summary>
    /// The build event is global, so only builds of this effect's own cmd trigger a recompute.
    /// </summary>
    private void OnCmdBuild(EqCmd cmd_, Inctor2 pos) {
        if(cmd_ == cmd) {
            UpdatePrice();
        }
    }



    private void OnUnitCreateOrDie(STG_Unit u) {
        UpdatePrice();
    }

    private void OnCMD_Use(EqCmd eq) {
        use_num++;
        UpdatePrice();
    }

    public override void OnEnd() {
        base.OnEnd();
        cmd.EVENT_CMD_USE -= OnCMD_Use;

        cmd.EVENT_UNIT_CREATE -= OnUnitCreateOrDie;
        cmd.EVENT_UNIT_DIE -= OnUnitCreateOrDie;
        cmd.EVENT_BD_DELEGATE_DIE -= OnUnitCreateOrDie;

        SingletonCMN<GlobalEvent>.self.EVENT_CMD_FORMAL_BUILD -= OnCmdBuild;
    }

    private void UpdatePrice() {

        Debug.Log("cmd.reg_units.Count" + cmd.reg_units.Count);
        Debug.Log("cmd.pending_unit_num" + cmd.pending_unit_num);

        // Percent mode compounds. With num 0.1 and 3 units, the value is 1.1^3 - 1 = 0.331. Flat
        // mode adds linearly, so 10 per unit with 3 units adds 30.
        int num = cmd.reg_units.Count + cmd.pending_unit_num;
        if(with_use) {
            num = use_num;
        }
        if(is_precent) {
            sm.mod_value = Mathf.Pow(1 + per_add_num, num) - 1;
        } else {
            sm.mod_value = per_add_num * num;
        }
        // The value was changed directly on the mod, so the owning value must be marked dirty to
        // be recomputed.
        sm.cv.dirty = true;
    }
}
/// <summary>
/// Sets the target's visual_scale to a fixed size. The mod is created without a list, then marked
/// dirty and added to mods by hand.
/// </summary>
public class Effect_UNIT_VISUAL_SIZE : UnitEffect {
    float size;
    public override void OnStart() {
        base.OnStart();
        size = sd.main.GetAsFloat("size");

        var s = target.unit_data.visual_scale.CreateMod(ModAction.SET, size, null);
        s.cv.dirty = true;
        mods.Add(s);
    }
}
public class Effect_UNIT_WP_ON_BD_COMPELTE : UnitEffect {
    float size;
    public override void OnStart() {
        base.OnStart();
        // Waits 0.1f in the coroutine, then fires the target's special attack at its own position.
        StartCoroutine(proc_Trigger(), null, false);
    }

    IEnumerator proc_Trigger() {
        yield return 0.1f;
        target.unit_ai.SpeicalAttack(target.transform.position);
    }
}
/// <summary>
/// Applies a named effect to units through the global effect base, using this effect's remaining
/// time.
/// </summary>
public class Effect_CP_GLOBAL_UNIT_EFFECT : GlobalUnitEffect {
    SD_Effect add_effect;
    public override void OnStart() {
        // The lookup runs before base.OnStart, so add_effect is already set when the base starts
        // and PerUnitStart is later called for units.
        add_effect = SDBase<SD_Effect>.dic[sd.main.GetAsString ("effect")];
        if(add_effect == null) {
            Debug.LogError("effect require!");
        }
        base.OnStart();
    }

    public override void PerUnitStart(STG_Unit unit) {
        base.PerUnitStart(unit);

        // TIME_PASS effects are added with a duration; every other time type goes through
        // AddUnitEffect_NEW with time. Both use this effect's time_left.
        if(add_effect.time_type == EffectTimeType.TIME_PASS) {
            unit.effect_host.AddUnitEffect(add_effect, duration: time_left);

        } else {
            unit.effect_host.AddUnitEffect_NEW(add_effect, time: time_left);
        }
    }
}
/// <summary>
/// Each update pulls every monster within range a little toward the target. With force 1 and a
/// frame delta of 0.02, the repel point is 0.02 units closer.
/// </summary>
public class Effect_UNIT_DRAG_TO_SELF : UnitEffect {
    float range;
    float force;
    public override void OnStart() {
        base.OnStart();
        range = sd.main.GetAsFloat("range", 2);
        force = sd.main.GetAsFloat("force", 1);
    }

    public override void OnUpdate() {
        base.OnUpdate();
        var cols = Physics2D.OverlapCircleAll(target.transform.position, range, ConstData.GetLayerMask(Fraction.MONSTER));
        foreach(var col in cols) {
            STG_Unit unit = col.gameObject.GetComponent<STG_Unit>();
            Vector3 bias = target.transform.position - unit.transform.position;

            // Zeroing z before Normalize keeps the pull in the 2D plane at full unit length.
            bias.z = 0;
            bias.Normalize();

            // Units without a move component are skipped by the null-conditional call.
            unit.move?.Repel(unit.transform.position + bias * force * STG.game_delta_time);
        }
    }
}

/// <summary>
/// Boosts max_hp, def, max_shd and atk by 0.2 per layer. Layer 3 gives 0.6 on each. It applies only
/// to LAYER or LAYER_PASS time types, and the mods are built only when OnLayerChange runs.
/// </summary>
public class Effect_UNIT_Elite_Unit : UnitEffect {

    void AddMods() {
        if(target == null || target.dead)
            return;

        if(sd.time_type == EffectTimeType.LAYER || sd.time_type == EffectTimeType.LAYER_PASS) {
            target.unit_data.max_hp.CreateMod(ModAction.MUL, 0.2f * layer, mods);
            target.unit_data.def.CreateMod(ModAction.MUL, 0.2f * layer, mods);
            target.unit_data.max_shd.CreateMod(ModAction.MUL, 0.2f * layer, mods);
            target.unit_data.atk.CreateMod(ModAction.MUL, 0.2f * layer, mods);
        }

    }

    public override void OnLayerChange() {
        base.OnLayerChange();
        ClearMODS();
        AddMods();
    }
}

/// <summary>
/// Stands in for a unit under construction. SetUp picks the build time. StartBuilding shows the
/// model and progress bar, reserves map tiles and starts the progress coroutine. OnBuildingEnd
/// kills this placeholder and invokes the callback. OnDie cleans up, and if the build was
/// unfinished it returns the pending count and frees the tiles.
/// </summary>
public class Effect_UNIT_BuildingDelegate : UnitEffect, IBuildingDelegate {

    protected float building_total_workload;
    protected float building_progress_left;

    protected BuildingProgress bp;

    public float bd_bw;
    public SD_UNIT sd_unit;

    public EqCmd cmd;
    protected Action callback;

    protected bool completed = false;

    public virtual void SetUp(SD_UNIT sd_, EqCmd cmd_ = null, Action callback_ = null) {
        sd_unit = sd_;
        cmd = cmd_;
        callback = callback_;

        // Building the command's own main unit uses the command's bd_time and bd_bw. Any other
        // unit uses its bd_train_time, and bd_bw keeps its current value.
        if(cmd != null && cmd.unit_main != null && sd_unit == cmd.unit_main.sd) {
            sd_unit = cmd.unit_main.sd;
            StartBuilding(cmd.bd_time.value);
            bd_bw = cmd.bd_bw.value;
        } else {
            StartBuilding(sd_unit.bd_train_time);
        }

        target.EVENT_Die += OnDie;
    }

    public float GetBD_BW() {
        return bd_bw;
    }

    public virtual void StartBuilding(float bd_time) {

        var res = SingletonCMN<UnitResManager>.self.AcquireAniRes(sd_unit.model);
        target.SetHPBar(res, sd_unit.model_scale);

        // A time of zero or less finishes at once: no progress object, no tile reservation and no
        // coroutine.
        if(bd_time <= 0) {
            OnBuildingEnd();
        } else {

            bp = STG.self.CreateRes<BuildingProgress>("BuildingProgress");
            bp.transform.position = target.transform.position;
            bp.OnBDStart(res);
            building_progress_left = 1;
            building_total_workload = bd_time;

            STG.self.building_units.Add(this);

            if(sd_unit.bd_size != 0) {
                Inctor2 pos = target.bd_pos;
                // Centers a square on bd_pos. A bd_size of 3 gives size 1 and covers x-1..x+1. A
                // size of 2 gives 0 and covers x..x+1.
                int size = (sd_unit.bd_size - 1) / 2;

                for(int i = 0; i < sd_unit.bd_size; i++) {
                    for(int j = 0; j < sd_unit.bd_size; j++) {
                        Inctor2 ipos = new Inctor2(pos.x - size + i, pos.y - size + j);

                        // Tiles missing from the map dictionary are skipped.
                        if(STG.self.map_manager.dic_tiles.ContainsKey(ipos)) {
                            STG.self.map_manager.dic_tiles[ipos].temp_occupied = true;
                        }
                    }
                }
            }

            StartCoroutine(proc_Building(), null, false);

            // The sp bar doubles as build progress, running from 0 to 1.
            target.sp_value_max = 1;
            target.sp_value = 0;
        }
    }

    protected virtual IEnumerator proc_Building() {
        while(true) {
            // The debug quick-build flag forces the workload to 1 each frame, so the build ends
            // after one second at speed multiplier 1.
            if(STG_Debug.use_quick_build) {
                building_total_workload = 1;
            }

            var multi = STG.level_data.cpscript.cp_data.build_speed_mul.value;
            var dt = STG.game_delta_time * multi;
            // Progress drops by scaled time over total workload. Workload 10 with multiplier 1.5
            // takes about 6.7 game seconds.
            building_progress_left -= dt / building_total_workload;
            if(building_progress_left <= 0) {
                // Once progress reaches 0, it yields 0.3f more before ending, without pushing the
                // bar to 1.
                yield return 0.3f;
                break;
            }

            target.sp_value = 1 - building_progress_left;

            bp.OnBDProgress(1 - building_progress_left);
            yield return 0f;
        }

        OnBuildingEnd();
    }

    public virtual void OnBuildingEnd() {
        // completed is set before target.Die(), so OnDie for this death skips the pending
        // decrement and the tile release.
        completed = true;

        SingletonCMN<SFX>.self.PlayAt(SFX.lib.building_end, target.transform.position);
        if(this.cmd != null) {
            SingletonCMN<SFX>.self.Play(SFX.lib.voice_building_end, SoundChannel.VOICE, true);
        }
        STG.self.building_units.Remove(this);
        // bp is null on the instant-build path, hence the null-conditional call.
        bp?.OnBDEnd();
        target.Die();

        callback?.Invoke();
    }

    public virtual void OnDie(STG_Unit u) {
        if(bp) {
            GameObject.Destroy(bp.gameObject);
        }

        STG.self.building_units.Remove(this);

        // Only an unfinished build tied to a command decrements pending_unit_num, raises
        // EVENT_BD_DELEGATE_DIE (which the price-growth effect listens to) and frees the reserved
        // tiles.
        if(!completed && cmd != null) {
            cmd.pending_unit_num--;
            cmd.EVENT_BD_DELEGATE_DIE?.Invoke(target);

            if(sd_unit.bd_size != 0) {
                Inctor2 pos = target.bd_pos;
                int size = (sd_unit.bd_size - 1) / 2;

                for(int i = 0; i < sd_unit.bd_size; i++) {
                    for(int j=0;j<sd_unit.bd_size;j++) {
                        Inctor2 ipos = new Inctor2(pos.x - size + i, pos.y - size + j);

                        if(STG.self.map_manager.dic_tiles.ContainsKey(ipos)) {
                            STG.self.map_manager.dic_tiles[ipos].temp_occupied = false;
                        }
                    }
                }
            }
        }
    }

}

/// <summary>
/// Limits how many distinct units the target tracks as damaged to max_num. The reloader stays
/// active only while fewer than that are tracked. A tracked unit leaves the list when it dies or
/// loses its collider or targetability, and the count can be shown on the sp bar.
/// </summary>
public class Effect_UNIT_TARGET_COUNT : UnitEffect {
    public float max_count;
    bool show_count_as_sp;
    public List<STG_Unit> count_units;

    public override void OnStart() {
        base.OnStart();
        count_units = new List<STG_Unit>();
        max_count = (float)sd.main.GetAsFloat("max_num");
        show_count_as_sp = sd.main.GetAsBool("show_count_as_sp");
        target.EVENT_DAMAGE_TARGET += OnUnitAttack;
    }

    public override void OnEnd() {
        base.OnEnd();
        target.EVENT_DAMAGE_TARGET -= OnUnitAttack;
    }

    public override void OnUpdate() {
        base.OnUpdate();

        if(show_count_as_sp) {
            target.sp_value_max = max_count;
            target.sp_value = count_units.Count;
        }
        for(int i = count_units.Count - 1; i >= 0; i--) {
            // This pruning does not call CheckAttackCount; the reloader flag is recomputed only in
            // OnUnitAttack or a tracked unit's death handler.
            if(count_units[i] == null || count_units[i].no_collider || !count_units[i].targetable) {
                count_units.RemoveAt(i);
            }
        }
    }

    public virtual void OnUnitAttack(STG_Unit unit, float damage) {
        if(!count_units.Contains(unit) && !unit.dead && count_units.Count < max_count) {
            count_units.Add(unit);
            // When a tracked unit dies, it is removed and the reloader flag is recomputed.
            unit.EVENT_Die += ((u) => {
                count_units.Remove(u);
                CheckAttackCount();
            });
        }

        CheckAttackCount();
    }

    public void CheckAttackCount() {
        // For example, with max_count 3 and 3 units tracked, the flag turns false and the reloader
        // stops.
        target.unit_ai.reloader.active_by_script = max_count > count_units.Count;
    }
}

/// <summary>
/// Holds the target inside the source: hidden, untargetable, reloader off, moved to the source's
/// position each frame, and damaged every tick. It is released when the source dies, the target
/// loses its collider, or the effect ends.
/// </summary>
public class Effect_UNIT_EATEN : UnitEffect {
    private float damage;
    private float tick;
    private float timer;


    public override void OnStart() {
        base.OnStart();

        target.HideUnitBody();

        target.unit_data.targetable.CreateMod(ModAction.SET, false, mods);
        if(target.unit_ai.reloader) {
            target.unit_ai.reloader.active_by_script = false;
        }
        source.EVENT_Die += OnSourceDie;
        target.EVENT_Die += ((STG_Unit) => {
            if(source) {
                source.EVENT_Die -= OnSourceDie;
            }
        });

        timer = 0;
        // Tick and damage default to the source weapon's reload and current damage, so source and
        // its wp_data must be non-null here.
        tick = sd.main.GetAsFloat("tick", source.wp_data.sd.reload);
        damage = sd.main.GetAsFloat("damage", source.wp_data.damage.value);
    }

    public override void OnUpdate() {
        base.OnUpdate();

        // Sets tobedel and returns if the source is gone or dead or the target has lost its
        // collider.
        if(source == null || source.dead || target.no_collider) {
            tobedel = true;
            return;
        }

        target.transform.position = source.transform.position;

        timer += STG.game_delta_time;
        // Resetting to 0 drops the time past tick, so ticks fall at least tick seconds apart.
        if(timer > tick) {
            timer = 0;
            if(!target.dead) {
                STG.self.Damage(source.wp_data, target, damage);
            }
        }
    }

    /// <summary>
    /// On the source's death, shows the target again, re-stations player units, turns the reloader
    /// back on and flags the effect for removal; OnEnd repeats this restoration.
    /// </summary>
    public void OnSourceDie(STG_Unit unit) {
        if(target) {
            target.ShowUnitBody();
            // The hero unit is left out of stationing; other player units are set stationed with
            // 0.
            if(target.fraction == Fraction.PLAYER && target != STG.self.hero_unit) {
                target.SetAsStationed(0);
            }
        }
        source.EVENT_Die -= OnSourceDie;
        tobedel = true;
        if(target.unit_ai.reloader) {
            target.unit_ai.reloader.active_by_script = true;
        }
    }

    public override void OnEnd() {
        base.OnEnd();
        if(target) {
            target.ShowUnitBody();
            if(target.unit_ai.reloader) {
                target.unit_ai.reloader.active_by_script = true;
            }
            if(target.fraction == Fraction.PLAYER && target != STG.self.hero_unit) {
                target.SetAsStationed(0);
            }
        }
    }
}
