/*
 * Builds a castable command from an SD_Cmd record and runs its life cycle in a level.
 * CreateFromEqSD picks the subclass whose name is "EqCmd_" plus the record's type, assigns sd and
 * calls Init. Init turns the record into named SuperValue entries and creates the unit and weapon
 * data, charger, upgrader, optional use counter and capacity, and the command effects. In a level,
 * OnGameStart resets state and Update ticks the coroutine, skill, effects and the upgrader or
 * charger. Casting runs from OnPosSelected or OnRemoteRelease through IsCMDCastable_Pos, the
 * CastCMD coroutine and CastCMD_Single to DoCastCMD, which subclasses override; SaveOb, LoadOb and
 * CopyFrom carry persistent state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EqCmd : SuperObject, ISaveData
{
    /// <summary>
    /// Source record; CreateFromEqSD assigns it before Init, which reads it throughout, so it must
    /// be set before Init runs.
    /// </summary>
    public SD_Cmd sd;

    /// <summary>
    /// Built by Init only when sd.linked_unit names an existing SD_UNIT; otherwise it stays null.
    /// </summary>
    public UnitData unit_main;

    /// <summary>
    /// Built by Init from sd.smn_unit in the same way, with its own weapon in weapon_smn.
    /// </summary>
    public UnitData unit_smn;

    /// <summary>
    /// Set from the linked unit's weapon; when a linked skill exists, Init replaces it with the
    /// skill's weapon or with sd.linked_wp.
    /// </summary>
    public WeaponData weapon_main;

    public WeaponData weapon_smn;

    /// <summary>
    /// Created in Init and advanced in Update with STG.game_delta_time; proc_CastCMD runs on it, so
    /// casts only progress while Update is called.
    /// </summary>
    private CoroutineObject co;

    /// <summary>
    /// Not assigned in this class. When non-null it is updated every frame and turns on the
    /// skill-only checks in IsCMDCastable_Pos; Init copies whatever value it holds at that moment
    /// into weapon_main.skill.
    /// </summary>
    public Skill skill;

    public EffectHost effect_host;

    /// <summary>
    /// When true, activated is false, IsCMDUsable returns LOCKED, and both position-cast handlers
    /// return without feedback.
    /// </summary>
    public bool locked;

    public bool is_hero_skill;

    public bool in_level;

    /// <summary>
    /// Set by RemoveSelf; it makes activated false, so the next CheckActivate deactivates the
    /// effects.
    /// </summary>
    public bool to_be_del;

    public string tech_req_text;

    /// <summary>
    /// Base metal cost from the record; GetFinalPrice_Metal applies the campaign multipliers, and
    /// OnUnitDie bases its refund on this unscaled value.
    /// </summary>
    public SuperValue<float> cost_metal;

    public SuperValue<float> cost_eng;

    public SuperValue<float> cost_ammo;

    public SuperValue<float> cost_bd_charge;

    /// <summary>
    /// Builder bandwidth this command needs; IsCMDUsable rejects it when the bandwidth in use plus
    /// this value exceeds STG.self.builders.
    /// </summary>
    public SuperValue<float> bd_bw;

    /// <summary>
    /// Built in Init from the initial and maximum charges, with both truncated to int, and reset at
    /// each level start.
    /// </summary>
    public Charger charger;

    /// <summary>
    /// When true, each successful single cast uses one charge, and zero charges makes IsCMDUsable
    /// return CHARGE.
    /// </summary>
    public bool use_charges;

    public SuperValue<float> num_initCharge;

    public SuperValue<float> num_maxCharge;

    public SuperValue<float> time_CDRate;

    /// <summary>
    /// When set, its pending jobs count toward the max_unit limit.
    /// </summary>
    public Worker worker;

    /// <summary>
    /// While use_upgrade is set and this is not done, the command is not activated, IsCMDUsable
    /// returns UPGRADING, and Update ticks it instead of the charger.
    /// </summary>
    public Upgrader upgrader;

    public bool use_upgrade;

    public SuperValue<float> upgrade_time;

    public SuperValue<float> upgrade_metal;

    /// <summary>
    /// Saved as its enum name and restored with Enum.Parse; CopyFrom copies it directly.
    /// </summary>
    public CmdPurpose purpose;

    public Use_Times_Manager use_times_manager;

    public bool use_use_times;

    public bool use_capacity;

    public Capacity capacity;

    public SuperValue<float> max_capacity;

    /// <summary>
    /// Counts toward the max_unit limit together with reg_units and any worker jobs.
    /// </summary>
    public int pending_unit_num;

    /// <summary>
    /// When above zero, a cast is followed by up to this many extra cost-free casts, capped at 99;
    /// max_use is then ignored.
    /// </summary>
    public SuperValue<float> super_cast;

    /// <summary>
    /// Number of extra DoCastCMD calls per paid cast, added on top of one; it also divides the
    /// death refund.
    /// </summary>
    public SuperValue<float> multi_cast;

    /// <summary>
    /// Percentage of cost_metal refunded when a unit reported to OnUnitDie dies; zero or less means
    /// no refund.
    /// </summary>
    public SuperValue<float> refund;

    public SuperValue<bool> is_drop_bd;

    public SuperValue<bool> architect;

    /// <summary>
    /// Defaults to -1 when the record has no "unit_life" key.
    /// </summary>
    public SuperValue<float> unit_life;

    public SuperValue<float> bd_time;

    public SuperValue<float> skill_level;

    public SuperValue<float> cast_range;

    public SuperValue<float> freeDrop;

    public SuperValue<float> pop_cost;

    public SuperValue<float> sp_value;

    /// <summary>
    /// Only values above zero are enforced; the default of -1 means no unit limit is checked.
    /// </summary>
    public SuperValue<float> max_unit;

    public Action<STG_Unit> EVENT_UNIT_CREATE;

    public Action<STG_Unit> EVENT_UNIT_SMN;

    public Action<STG_Unit, STG_Unit> EVENT_UNIT_HIT;

    public Action<STG_Unit, STG_Unit> EVENT_UNIT_KILLED;

    public Action<STG_Unit> EVENT_UNIT_DIE;

    public Action<STG_Unit> EVENT_BD_DELEGATE_DIE;

    public Action<STG_Unit> EVENT_UNIT_ATTACK;

    public Action<STG_Unit> EVENT_HIT;

    public Action<STG_Unit> EVENT_KILL;

    public Action<Vector2> EVENT_SKILL_CAST;

    /// <summary>
    /// Raised by CastCMD_Single after the usability check passes and after the global CMD_USE
    /// event, but before any cost is paid.
    /// </summary>
    public Action<EqCmd> EVENT_CMD_USE;

    public Action EVENT_UPGRADE_DONE;

    /// <summary>
    /// Last value of activated seen by CheckActivate, so effects are toggled only on a change. It
    /// starts false, so the first check with activated true calls OnBecomeActivate.
    /// </summary>
    private bool last_activated;

    /// <summary>
    /// Read-only view of _enable, which only Enable and Disable change.
    /// </summary>
    public virtual bool enable
    {
        get
        {
            return this._enable;
        }
    }

    /// <summary>
    /// True only when the command is unlocked, not marked for deletion and in a level, and it
    /// either has no upgrade or the upgrade is done.
    /// </summary>
    public virtual bool activated
    {
        get
        {
            return !this.locked && !this.to_be_del && this.in_level && (!this.use_upgrade || this.upgrader.IsDone());
        }
    }

    /// <summary>
    /// Attaches and activates a new upgrade and keeps it in upgrades, so Disable, Enable and
    /// Destroy can toggle it and SaveOb records it while it is active. Calling it twice with the
    /// same record adds two entries.
    /// </summary>
    public void DoUpgrade(SD_Cmd_Up sd_cmd_up)
    {
        CmdUpgrade cmdUpgrade = new CmdUpgrade(sd_cmd_up);
        cmdUpgrade.Attach(this);
        cmdUpgrade.Activate();
        this.upgrades.Add(cmdUpgrade);
    }

    /// <summary>
    /// Inserts or overwrites the value under k; these values are written by SaveOb, restored by
    /// LoadOb and copied by CopyFrom.
    /// </summary>
    public void SetSavableValue(string k, float v)
    {
        if (this.dic_savable_value.ContainsKey(k))
        {
            this.dic_savable_value[k] = v;
            return;
        }
        this.dic_savable_value.Add(k, v);
    }

    /// <summary>
    /// Returns default_v when k was never set or was not restored.
    /// </summary>
    public float GetSavableValue(string k, float default_v = 0f)
    {
        if (this.dic_savable_value.ContainsKey(k))
        {
            return this.dic_savable_value[k];
        }
        return default_v;
    }

    /// <summary>
    /// Outside a campaign (no cpscript) the base cost is returned unchanged. Otherwise the discount
    /// percent is turned into a factor and multiplied by the per-type price multiplier; other types
    /// get the discount alone. For example, a TROOP with cost 100, discount 20 and multiplier 1.5
    /// gives 0.8 × 1.5 = 1.2, so 120.
    /// </summary>
    public float GetFinalPrice_Metal()
    {
        float num = 1f;
        if (CPMENU.cpscript != null)
        {
            float num2 = 1f - CPMENU.cpscript.cp_data.discount_metal.value * 0.01f;
            switch (this.sd.type)
            {
                case CmdBaseType.TROOP:
                    num = CPMENU.cpscript.cp_data.price_mul_troop.value * num2;
                    break;
                case CmdBaseType.BD:
                    num = CPMENU.cpscript.cp_data.price_mul_bd.value * num2;
                    break;
                case CmdBaseType.SKILL:
                    num = CPMENU.cpscript.cp_data.price_mul_skill.value * num2;
                    break;
                default:
                    num = num2;
                    break;
            }
        }
        return this.cost_metal.value * num;
    }

    /// <summary>
    /// Energy and ammo have no campaign multiplier or discount.
    /// </summary>
    public float GetFinalPrice_Eng()
    {
        return this.cost_eng.value;
    }

    public float GetFinalPrice_Ammo()
    {
        return this.cost_ammo.value;
    }

    /// <summary>
    /// Must run after sd is assigned. co and effect_host are created first, because the effects
    /// added at the end of this method need effect_host.
    /// </summary>
    public virtual void Init()
    {
        this.co = new CoroutineObject();
        this.effect_host = new EffectHost();
        this.cost_metal = base.Create<float>("cost_metal", this.sd.metal_cost);
        this.cost_eng = base.Create<float>("cost_eng", this.sd.eng_cost);
        this.cost_ammo = base.Create<float>("cost_ammo", this.sd.ammo_cost);
        this.bd_bw = base.Create<float>("bd_bw", this.sd.bd_brandwidth);
        this.cost_bd_charge = base.Create<float>("cost_bd_charge", this.sd.bd_charge_cost);
        // These entries are always created, with defaults taken when the key is absent from
        // sd.main; unit_life and max_unit default to -1 and the others to 0 or false.
        this.super_cast = base.Create<float>("super_cast", this.sd.main.GetAsFloat("super_cast", 0f));
        this.multi_cast = base.Create<float>("multi_cast", this.sd.main.GetAsFloat("multi_cast", 0f));
        this.refund = base.Create<float>("refund", this.sd.main.GetAsFloat("refund", 0f));
        this.is_drop_bd = base.Create<bool>("is_drop_bd", this.sd.main.GetAsBool("is_drop_bd", false));
        this.architect = base.Create<bool>("architect", this.sd.main.GetAsBool("architect", false));
        this.unit_life = base.Create<float>("unit_life", this.sd.main.GetAsFloat("unit_life", -1f));
        this.sp_value = base.Create<float>("sp", this.sd.main.GetAsFloat("sp", 0f));
        this.skill_level = base.Create<float>("skill_level", this.sd.main.GetAsFloat("skill_level", 0f));
        this.cast_range = base.Create<float>("cast_range", this.sd.main.GetAsFloat("cast_range", 0f));
        this.max_unit = base.Create<float>("max_unit", this.sd.main.GetAsFloat("max_unit", -1f));
        // The keys below are created only when present in sd.main, so HasValue can tell a missing
        // key from a false or zero one, as the "to_bd" check in IsCMDCastable_Pos does. No field
        // keeps them, so they are read by name through base.Get.
        if (this.sd.main.Has("smn_num"))
        {
            base.Create<float>("smn_num", this.sd.main.GetAsFloat("smn_num", 0f));
        }
        if (this.sd.main.Has("smn_interval"))
        {
            base.Create<float>("smn_interval", this.sd.main.GetAsFloat("smn_interval", 0f));
        }
        if (this.sd.main.Has("unit_station"))
        {
            base.Create<bool>("unit_station", this.sd.main.GetAsBool("unit_station", false));
        }
        if (this.sd.main.Has("res_value"))
        {
            base.Create<float>("res_value", this.sd.main.GetAsFloat("res_value", 0f));
        }
        if (this.sd.main.Has("res_interval"))
        {
            base.Create<float>("res_interval", this.sd.main.GetAsFloat("res_interval", 0f));
        }
        if (this.sd.main.Has("drone_level"))
        {
            base.Create<float>("drone_level", this.sd.main.GetAsFloat("drone_level", 0f));
        }
        if (this.sd.main.Has("effect_time"))
        {
            base.Create<float>("effect_time", this.sd.main.GetAsFloat("effect_time", 0f));
        }
        if (this.sd.main.Has("smn_cd"))
        {
            base.Create<float>("smn_cd", this.sd.main.GetAsFloat("smn_cd", 0f));
        }
        if (this.sd.main.Has("heal_rate"))
        {
            base.Create<float>("heal_rate", this.sd.main.GetAsFloat("heal_rate", 0f));
        }
        if (this.sd.main.Has("counter_distance"))
        {
            base.Create<float>("counter_distance", this.sd.main.GetAsFloat("counter_distance", 0f));
        }
        if (this.sd.main.Has("buff_radius"))
        {
            base.Create<float>("buff_radius", this.sd.main.GetAsFloat("buff_radius", 0f));
        }
        if (this.sd.main.Has("buff_bd"))
        {
            base.Create<bool>("buff_bd", this.sd.main.GetAsBool("buff_bd", false));
        }
        if (this.sd.main.Has("buff_fraction"))
        {
            base.Create<string>("buff_fraction", this.sd.main.GetAsString("buff_fraction", ""));
        }
        if (this.sd.main.Has("buff_level"))
        {
            base.Create<float>("buff_level", this.sd.main.GetAsFloat("buff_level", 0f));
        }
        if (this.sd.main.Has("buff_level_B"))
        {
            base.Create<float>("buff_level_B", this.sd.main.GetAsFloat("buff_level_B", 0f));
        }
        if (this.sd.main.Has("buff_level_C"))
        {
            base.Create<float>("buff_level_C", this.sd.main.GetAsFloat("buff_level_C", 0f));
        }
        if (this.sd.main.Has("fire_fog_dam_mul"))
        {
            base.Create<float>("fire_fog_dam_mul", this.sd.main.GetAsFloat("fire_fog_dam_mul", 0f));
        }
        if (this.sd.main.Has("skill_target"))
        {
            base.Create<float>("skill_target", this.sd.main.GetAsFloat("skill_target", 0f));
        }
        if (this.sd.main.Has("pjt_max_hit"))
        {
            base.Create<float>("pjt_max_hit", this.sd.main.GetAsFloat("pjt_max_hit", 0f));
        }
        if (this.sd.main.Has("exchange_rate"))
        {
            base.Create<float>("exchange_rate", this.sd.main.GetAsFloat("exchange_rate", 0f));
        }
        if (this.sd.main.Has("loan_num"))
        {
            base.Create<float>("loan_num", this.sd.main.GetAsFloat("loan_num", 0f));
        }
        if (this.sd.main.Has("loan_rate"))
        {
            base.Create<float>("loan_rate", this.sd.main.GetAsFloat("loan_rate", 0f));
        }
        if (this.sd.main.Has("loan_time"))
        {
            base.Create<float>("loan_time", this.sd.main.GetAsFloat("loan_time", 0f));
        }
        if (this.sd.main.Has("sell_rate"))
        {
            base.Create<float>("sell_rate", this.sd.main.GetAsFloat("sell_rate", 0f));
        }
        if (this.sd.main.Has("dulplicate_time"))
        {
            base.Create<float>("dulplicate_time", this.sd.main.GetAsFloat("dulplicate_time", 0f));
        }
        if (this.sd.main.Has("repeat_num"))
        {
            base.Create<float>("repeat_num", this.sd.main.GetAsFloat("repeat_num", 0f));
        }
        if (this.sd.main.Has("use_weapon"))
        {
            base.Create<bool>("use_weapon", this.sd.main.GetAsBool("use_weapon", false));
        }
        if (this.sd.main.Has("from_hero"))
        {
            base.Create<bool>("from_hero", this.sd.main.GetAsBool("from_hero", false));
        }
        if (this.sd.main.Has("to_tower"))
        {
            base.Create<bool>("to_tower", this.sd.main.GetAsBool("to_tower", false));
        }
        if (this.sd.main.Has("to_bd"))
        {
            base.Create<bool>("to_bd", this.sd.main.GetAsBool("to_bd", false));
        }
        this.freeDrop = base.Create<float>("freeDrop", this.sd.main.GetAsFloat("freeDrop", 0f));
        this.pop_cost = base.Create<float>("pop_cost", this.sd.pop_cost);
        // bd_time is created only here, so it stays null when the record has no linked unit.
        if (SDBase<SD_UNIT>.Has(this.sd.linked_unit, false))
        {
            SD_UNIT sd_UNIT = SDBase<SD_UNIT>.dic[this.sd.linked_unit];
            this.unit_main = new UnitData();
            this.unit_main.Init();
            this.unit_main.SetData(sd_UNIT);
            this.bd_time = base.Create<float>("bd_time", sd_UNIT.bd_train_time);
            if (SDBase<SD_Weapon>.Has(sd_UNIT.weapon, true))
            {
                this.weapon_main = new WeaponData();
                this.weapon_main.Init();
                this.weapon_main.SetData(SDBase<SD_Weapon>.dic[sd_UNIT.weapon]);
                this.weapon_main.cmd = this;
            }
        }
        if (SDBase<SD_UNIT>.Has(this.sd.smn_unit, false))
        {
            SD_UNIT sd_UNIT2 = SDBase<SD_UNIT>.dic[this.sd.smn_unit];
            this.unit_smn = new UnitData();
            this.unit_smn.Init();
            this.unit_smn.SetData(sd_UNIT2);
            if (SDBase<SD_Weapon>.Has(sd_UNIT2.weapon, true))
            {
                this.weapon_smn = new WeaponData();
                this.weapon_smn.Init();
                this.weapon_smn.SetData(SDBase<SD_Weapon>.dic[sd_UNIT2.weapon]);
                this.weapon_smn.cmd = this;
            }
        }
        // A linked skill replaces any weapon_main set from the linked unit. The skill's own weapon
        // wins; otherwise a non-empty sd.linked_wp is used.
        if (SDBase<SD_Skill>.Has(this.sd.linked_skill, false))
        {
            SD_Skill sd_Skill = SDBase<SD_Skill>.dic[this.sd.linked_skill];
            if (SDBase<SD_Weapon>.Has(sd_Skill.weapon, false))
            {
                this.weapon_main = new WeaponData();
                this.weapon_main.Init();
                this.weapon_main.SetData(SDBase<SD_Weapon>.dic[sd_Skill.weapon]);
                this.weapon_main.skill = this.skill;
                this.weapon_main.cmd = this;
                this.weapon_main.UpdateTargetFraction();
            }
            else if (this.sd.linked_wp != "")
            {
                this.weapon_main = new WeaponData();
                this.weapon_main.Init();
                this.weapon_main.SetData(SDBase<SD_Weapon>.dic[this.sd.linked_wp]);
                this.weapon_main.skill = this.skill;
                this.weapon_main.cmd = this;
                this.weapon_main.UpdateTargetFraction();
            }
        }
        // Replaces the list from the field initializer, so any upgrade added before Init is
        // dropped.
        this.upgrades = new List<CmdUpgrade>();
        this.use_charges = this.sd.use_charge;
        this.num_initCharge = base.Create<float>("init_charge", this.sd.init_charge);
        this.num_maxCharge = base.Create<float>("max_charge", this.sd.max_charge);
        this.time_CDRate = base.Create<float>("charge_recover", this.sd.cd_recover);
        // Both counts are truncated: an initial charge of 2.7 starts the charger at 2.
        this.charger = new Charger((int)this.num_initCharge.value, (int)this.num_maxCharge.value);
        // The charger gets the SuperValue object itself, not its current number.
        this.charger.cd_rate = this.time_CDRate;
        this.use_upgrade = this.sd.use_upgrade;
        this.upgrade_time = base.Create<float>("upgrade_time", this.sd.upgrade_time);
        this.upgrade_metal = base.Create<float>("upgrade_metal", this.sd.upgrade_metal);
        // The upgrader receives the time and cost SuperValue objects rather than their current
        // numbers.
        this.upgrader = new Upgrader(this, this.upgrade_time, this.upgrade_metal);
        this.use_use_times = this.sd.use_use_times;
        if (this.sd.use_use_times)
        {
            // The allowed use count is truncated to int.
            this.use_times_manager = new Use_Times_Manager(this, (int)this.sd.uses);
        }
        this.use_capacity = this.sd.use_capacity;
        if (this.use_capacity)
        {
            // Defaults to -1 when the capacity record has no "max" key.
            this.max_capacity = base.Create<float>("max_capacity", this.sd.po_capacity.GetAsFloat("max", -1f));
            this.capacity = new Capacity(this, this.max_capacity);
        }
        // Effect names with no SD_Effect entry are skipped. Enable re-adds this same set after
        // Disable has cleared them.
        foreach (string text in this.sd.cmd_effects)
        {
            if (SDBase<SD_Effect>.Has(text, true))
            {
                this.effect_host.AddCmdEffect(SDBase<SD_Effect>.dic[text], this, false);
            }
        }
    }

    /// <summary>
    /// Unlike Disable, this empties both upgrade lists after deactivating them, so a later Enable
    /// has no upgrades to reactivate and SaveOb lists none.
    /// </summary>
    public virtual void Destroy()
    {
        this.effect_host.ClearAllEffects();
        using (List<CmdUpgrade>.Enumerator enumerator = this.upgrades.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                enumerator.Current.Deactivate();
            }
        }
        this.upgrades.Clear();
        using (List<CmdUpgrade>.Enumerator enumerator = this.hero_up.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                enumerator.Current.Deactivate();
            }
        }
        this.hero_up.Clear();
    }

    /// <summary>
    /// is_show is cleared on every call, but the rest runs only on the enabled-to-disabled
    /// transition. Upgrades are deactivated yet kept, so Enable can reactivate them.
    /// </summary>
    public virtual void Disable()
    {
        this.is_show = false;
        if (!this._enable)
        {
            return;
        }
        this._enable = false;
        this.effect_host.ClearAllEffects();
        using (List<CmdUpgrade>.Enumerator enumerator = this.upgrades.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                enumerator.Current.Deactivate();
            }
        }
        using (List<CmdUpgrade>.Enumerator enumerator = this.hero_up.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                enumerator.Current.Deactivate();
            }
        }
    }

    /// <summary>
    /// is_show is set on every call; the rest runs only when the command was disabled, and since
    /// _enable starts true, a first call changes nothing else. Hero upgrades are activated before
    /// the regular ones, and the effects cleared by Disable are rebuilt from sd.cmd_effects.
    /// </summary>
    public virtual void Enable(bool show = true)
    {
        this.is_show = show;
        if (this._enable)
        {
            return;
        }
        this._enable = true;
        using (List<CmdUpgrade>.Enumerator enumerator = this.hero_up.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                enumerator.Current.Activate();
            }
        }
        using (List<CmdUpgrade>.Enumerator enumerator = this.upgrades.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                enumerator.Current.Activate();
            }
        }
        using (IEnumerator<string> enumerator2 = ((IEnumerable<string>)this.sd.cmd_effects).GetEnumerator())
        {
            while (enumerator2.MoveNext())
            {
                string s = enumerator2.Current;
                if (SDBase<SD_Effect>.Has(s, true))
                {
                    this.effect_host.AddCmdEffect(SDBase<SD_Effect>.dic[s], this, false);
                }
            }
        }
    }

    /// <summary>
    /// Writes the record name, uses left and capacity left when those features are on, the names of
    /// active upgrades, all savable values and the purpose name. Inactive upgrades are not saved.
    /// </summary>
    public DynOb SaveOb()
    {
        DynOb dynOb = new DynOb();
        dynOb.SetKey("name", this.sd.name);
        if (this.sd.use_use_times)
        {
            dynOb.SetKey("uses_left", this.use_times_manager.uses_left);
        }
        if (this.sd.use_capacity)
        {
            dynOb.SetKey("capacity", this.capacity.value_left);
        }
        List<object> list = new List<object>();
        using (List<CmdUpgrade>.Enumerator enumerator = this.upgrades.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                CmdUpgrade cmdUpgrade = enumerator.Current;
                if (cmdUpgrade.active)
                {
                    list.Add(cmdUpgrade.sd_upgrade.name);
                }
            }
        }
        dynOb.SetKey("upgrades", list);
        DynOb dynOb2 = new DynOb();
        using (Dictionary<string, float>.KeyCollection.Enumerator enumerator2 = this.dic_savable_value.Keys.GetEnumerator())
        {
            while (enumerator2.MoveNext())
            {
                string text = enumerator2.Current;
                dynOb2.SetKey(text, this.dic_savable_value[text]);
            }
        }
        dynOb.SetKey("savable_value", dynOb2);
        dynOb.SetKey("purpose", this.purpose.ToString());
        return dynOb;
    }

    /// <summary>
    /// Each saved upgrade name must exist in SD_Cmd_Up, and it only re-marks entries already
    /// present in upgrades, calling DoEffects on each. Names with no matching entry are skipped.
    /// Missing numeric keys load as 0.
    /// </summary>
    public void LoadOb(DynOb ob)
    {
        if (this.sd.use_use_times)
        {
            this.use_times_manager.uses_left = ob.GetKey_Float("uses_left", 0f);
        }
        if (this.sd.use_capacity)
        {
            this.capacity.value_left = ob.GetKey_Float("capacity", 0f);
        }
        using (List<object>.Enumerator enumerator = ob.GetKey_List("upgrades").GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                string text = (string)enumerator.Current;
                if (SDBase<SD_Cmd_Up>.dic.ContainsKey(text))
                {
                    foreach (CmdUpgrade cmdUpgrade in this.upgrades)
                    {
                        if (cmdUpgrade.sd_upgrade.name == text)
                        {
                            cmdUpgrade.active = true;
                            cmdUpgrade.DoEffects();
                        }
                    }
                }
            }
        }
        // Savable values are replaced, not merged: any value set before loading is lost.
        this.dic_savable_value.Clear();
        DynOb key_Obj = ob.GetKey_Obj("savable_value");
        foreach (string text2 in key_Obj.dic_values.Keys)
        {
            this.dic_savable_value.Add(text2, key_Obj.GetKey_Float(text2, 0f));
        }
        // Enum.Parse throws ArgumentException when the stored name is missing or is not a
        // CmdPurpose member.
        this.purpose = (CmdPurpose)Enum.Parse(typeof(CmdPurpose), ob.GetKey_String("purpose", ""));
    }

    /// <summary>
    /// Returns null when the saved name has no SD_Cmd entry or when no matching subclass exists.
    /// The NONE purpose passed here is then overwritten by LoadOb.
    /// </summary>
    public static EqCmd Load(DynOb dyn)
    {
        string key_String = dyn.GetKey_String("name", "");
        if (!SDBase<SD_Cmd>.dic.ContainsKey(key_String))
        {
            return null;
        }
        EqCmd result = EqCmd.CreateFromEqSD(SDBase<SD_Cmd>.dic[key_String], CmdPurpose.NONE);
        if (result != null)
        {
            result.LoadOb(dyn);
        }
        return result;
    }

    /// <summary>
    /// Makes a fresh instance from the same record through CreateFromEqSD, so Init runs again, then
    /// copies persistent state. Runtime state such as charges, reg_units and in_level is not
    /// copied.
    /// </summary>
    public EqCmd CreateClone()
    {
        EqCmd eqCmd = EqCmd.CreateFromEqSD(this.sd, CmdPurpose.NONE);
        eqCmd.CopyFrom(this);
        return eqCmd;
    }

    /// <summary>
    /// Active upgrades on other become new CmdUpgrade objects attached to this and are appended to
    /// any already present. Inactive ones are skipped. Savable values are replaced wholesale.
    /// </summary>
    public void CopyFrom(EqCmd other)
    {
        if (this.sd.use_use_times)
        {
            this.use_times_manager.uses_left = other.use_times_manager.uses_left;
        }
        if (this.sd.use_capacity)
        {
            this.capacity.value_left = other.capacity.value_left;
        }
        using (List<CmdUpgrade>.Enumerator enumerator = other.upgrades.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                CmdUpgrade cmdUpgrade = enumerator.Current;
                if (cmdUpgrade.active)
                {
                    CmdUpgrade cmdUpgrade2 = new CmdUpgrade(cmdUpgrade.sd_upgrade);
                    cmdUpgrade2.Attach(this);
                    this.upgrades.Add(cmdUpgrade2);
                    cmdUpgrade2.Activate();
                }
            }
        }
        this.dic_savable_value.Clear();
        using (Dictionary<string, float>.KeyCollection.Enumerator enumerator2 = other.dic_savable_value.Keys.GetEnumerator())
        {
            while (enumerator2.MoveNext())
            {
                string text = enumerator2.Current;
                this.dic_savable_value.Add(text, other.dic_savable_value[text]);
            }
        }
        this.purpose = other.purpose;
    }

    /// <summary>
    /// Called at level start. It clears the registered units, resets the charger from the current
    /// SuperValues (which may differ from their values at Init), and restarts the upgrader. An
    /// upgrade with zero metal cost starts immediately. Every effect in effect_host is cast to
    /// CmdEffect, so a different Effect type would throw.
    /// </summary>
    public virtual void OnGameStart()
    {
        this.in_level = true;
        this.reg_units.Clear();
        this.charger.Reset((int)this.num_initCharge.value, (int)this.num_maxCharge.value);
        this.charger.cd_rate = this.time_CDRate;
        if (this.use_upgrade)
        {
            this.upgrader.Reset();
            if (this.upgrader.cost_metal.value == 0f)
            {
                this.upgrader.StartUpgrade();
            }
        }
        using (List<Effect>.Enumerator enumerator = this.effect_host.effects.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                ((CmdEffect)enumerator.Current).LevelStart();
            }
        }
    }

    /// <summary>
    /// CheckActivate runs right after in_level is cleared, so the effects get Deactivate before
    /// LevelEnd instead of on a later Update.
    /// </summary>
    public virtual void OnGameEnd()
    {
        this.in_level = false;
        this.CheckActivate();
        using (List<Effect>.Enumerator enumerator = this.effect_host.effects.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                ((CmdEffect)enumerator.Current).LevelEnd();
            }
        }
    }

    /// <summary>
    /// Order per frame: coroutine, skill, activation check, effects, then the upgrader or the
    /// charger. The early return means charges do not recover while an upgrade is pending.
    /// </summary>
    public virtual void Update()
    {
        if (this.co != null)
        {
            this.co.Update(STG.game_delta_time);
        }
        if (this.skill != null)
        {
            this.skill.Update(STG.game_delta_time);
        }
        this.CheckActivate();
        this.effect_host.UpdateEffects();
        if (this.use_upgrade && !this.upgrader.IsDone())
        {
            this.upgrader.Update(STG.game_delta_time);
            return;
        }
        this.charger.Update(STG.game_delta_time);
    }

    /// <summary>
    /// Detects edges. OnBecomeActivate or OnBecomeDectivate fires once per change of activated, not
    /// on every frame.
    /// </summary>
    public void CheckActivate()
    {
        if (this.activated != this.last_activated)
        {
            this.last_activated = this.activated;
            if (this.last_activated)
            {
                this.OnBecomeActivate();
                return;
            }
            this.OnBecomeDectivate();
        }
    }

    public virtual void OnBecomeActivate()
    {
        using (List<Effect>.Enumerator enumerator = this.effect_host.effects.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                ((CmdEffect)enumerator.Current).Activate();
            }
        }
    }

    public virtual void OnBecomeDectivate()
    {
        using (List<Effect>.Enumerator enumerator = this.effect_host.effects.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                ((CmdEffect)enumerator.Current).Deactivate();
            }
        }
    }

    public virtual void OnButtonSelect()
    {
        SingletonCMN<SFX>.self.Play(SFX.lib.ac_menu_click, SoundChannel.UI, true);
    }

    /// <summary>
    /// Does nothing here; it is virtual so subclasses can react.
    /// </summary>
    public virtual void OnBeginDrag()
    {
    }

    public virtual void OnDragMove(Vector3? wpos = null)
    {
    }

    /// <summary>
    /// A failed castability check has already shown its hint inside IsCMDCastable_Pos. Passing the
    /// position to CastCMD drops its z component.
    /// </summary>
    public virtual void OnPosSelected(Vector3 wpos)
    {
        if (this.locked)
        {
            return;
        }
        if (this.IsCMDCastable_Pos(wpos) != EqCmd.CMDUsableResult.OK)
        {
            return;
        }
        this.CastCMD(wpos, false, true);
        STG.self.SelectButton(null);
    }

    /// <summary>
    /// A release over the bottom area only clears the button selection, after the castability check
    /// passes. max_use asks the coroutine to keep casting until a cast fails.
    /// </summary>
    public virtual void OnRemoteRelease(Vector3 wpos, Vector2 screen_p, bool bottom, bool max_use = false)
    {
        if (this.locked)
        {
            return;
        }
        if (this.IsCMDCastable_Pos(wpos) != EqCmd.CMDUsableResult.OK)
        {
            return;
        }
        if (bottom)
        {
            STG.self.SelectButton(null);
            return;
        }
        this.CastCMD(wpos, max_use, true);
        STG.self.SelectButton(null);
    }

    public virtual void OnEndCancel()
    {
    }

    /// <summary>
    /// Clears every effect but leaves the upgrades untouched.
    /// </summary>
    public virtual void OnEnd()
    {
        this.effect_host.ClearAllEffects();
    }

    public virtual void OnButtonConfirm()
    {
    }

    public virtual void OnWorkJobDone()
    {
    }

    /// <summary>
    /// Returns null when str has no SD_Cmd entry.
    /// </summary>
    public static EqCmd CreateFromString(string str, CmdPurpose purpose = CmdPurpose.NONE)
    {
        if (!SDBase<SD_Cmd>.dic.ContainsKey(str))
        {
            return null;
        }
        return EqCmd.CreateFromEqSD(SDBase<SD_Cmd>.dic[str], purpose);
    }

    /// <summary>
    /// The subclass is found by name, so a TROOP record needs a class named EqCmd_TROOP.
    /// Type.GetType with a bare name searches only the calling assembly and mscorlib, so subclasses
    /// must be top-level types with no namespace there. An unknown type logs an error and returns
    /// null.
    /// </summary>
    public static EqCmd CreateFromEqSD(SD_Cmd sd_eq, CmdPurpose purpose)
    {
        string str = "EqCmd_" + sd_eq.type.ToString();
        Type type = Type.GetType(str);
        if (type == null)
        {
            Debug.LogError("Can not find type: " + str);
            return null;
        }
        EqCmd eqCmd = (EqCmd)Activator.CreateInstance(type);
        eqCmd.sd = sd_eq;
        eqCmd.Init();
        return eqCmd;
    }

    /// <summary>
    /// Returns true when no upgrade is pending, or when IsCMDUsable reports LOCKED. While an
    /// upgrade is pending it returns false; if the upgrade has not started and the metal is
    /// affordable, it starts it and deducts the metal once.
    /// </summary>
    public virtual bool CheckAndStartUpgrade()
    {
        if (this.IsCMDUsable(true) != EqCmd.CMDUsableResult.LOCKED && this.use_upgrade && !this.upgrader.IsDone())
        {
            if (!this.upgrader.IsStarted() && STG.self.CanAfford(this.upgrader.cost_metal.value, 0f, 0f))
            {
                this.upgrader.StartUpgrade();
                STG.self.metal -= this.upgrader.cost_metal.value;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Runs through co, so follow-up casts can be spaced out over later frames.
    /// </summary>
    protected virtual void CastCMD(Vector2 wpos, bool max_use, bool auto_offset = true)
    {
        this.co.StartCoroutine(this.proc_CastCMD(wpos, max_use, auto_offset), null, false);
    }

    /// <summary>
    /// Only the first cast pays costs on the super_cast path. Each repeat waits 0.2 × count and
    /// lands at a random offset within a unit circle when auto_offset is set. For super_cast 2 that
    /// is cast, wait 0.2, free cast, wait 0.4, free cast: three in all. Any failed cast stops the
    /// loop. Without super_cast, max_use repeats paid casts until one fails, for example when
    /// resources run out.
    /// </summary>
    private IEnumerator proc_CastCMD(Vector2 wpos, bool max_use, bool auto_offset = true)
    {
        int count;
        if (this.super_cast.value > 0f)
        {
            int super_times = (int)this.super_cast.value;
            super_times = Mathf.Min(super_times, 99);
            bool flag = this.CastCMD_Single(wpos, true);
            count = 1;
            while (super_times > 0 && flag)
            {
                yield return 0.2f * (float)count;
                flag = this.CastCMD_Single(wpos + ((auto_offset) ? UnityEngine.Random.insideUnitCircle : Vector2.zero), false);
                int num = super_times;
                super_times = num - 1;
                num = count;
                count = num + 1;
            }
        }
        else
        {
            bool flag2 = this.CastCMD_Single(wpos, true);
            count = 1;
            if (max_use)
            {
                while (flag2)
                {
                    yield return 0.2f * (float)count;
                    flag2 = this.CastCMD_Single(wpos + ((auto_offset) ? UnityEngine.Random.insideUnitCircle : Vector2.zero), true);
                    int num = count;
                    count = num + 1;
                }
            }
        }
        yield return 0f;
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure is returned, so a locked command reports
    /// LOCKED even when it is also unaffordable. cost_res false skips the resource and build-charge
    /// checks, which the free super_cast repeats rely on.
    /// </summary>
    public virtual EqCmd.CMDUsableResult IsCMDUsable(bool cost_res = true)
    {
        if (this.locked)
        {
            return EqCmd.CMDUsableResult.LOCKED;
        }
        foreach (Effect effect in this.effect_host.effects)
        {
            if (effect is CmdEffect && !(effect as CmdEffect).HasTech())
            {
                return EqCmd.CMDUsableResult.LOCKED;
            }
        }
        if (cost_res)
        {
            if (!STG.self.CanAfford(this.GetFinalPrice_Metal(), this.GetFinalPrice_Eng(), this.GetFinalPrice_Ammo()))
            {
                return EqCmd.CMDUsableResult.CAN_NOT_AFFORD;
            }
            if ((float)STG.self.build_charge < this.cost_bd_charge.value)
            {
                return EqCmd.CMDUsableResult.CAN_NOT_AFFORD;
            }
        }
        // The population check is skipped entirely when pop_cost is zero.
        if (this.pop_cost.value != 0f && (float)(STG.self.unit_manager.GetTroopPopSum() + this.pop_cost.value) > STG.self.max_pop.value)
        {
            return EqCmd.CMDUsableResult.POP_MAX;
        }
        if (STG.self.total_bd_bw_in_use + this.bd_bw.value > STG.self.builders.value)
        {
            return EqCmd.CMDUsableResult.BD_BRANDWIDTH;
        }
        if (this.use_upgrade && !this.upgrader.IsDone())
        {
            return EqCmd.CMDUsableResult.UPGRADING;
        }
        if (this.use_charges && this.charger.charges <= 0f)
        {
            return EqCmd.CMDUsableResult.CHARGE;
        }
        if (this.is_hero_skill && STG.self.hero_unit == null)
        {
            return EqCmd.CMDUsableResult.HERO_SKILL_WITHOUT_HERO;
        }
        if (this.use_use_times && !this.use_times_manager.IsCanUse())
        {
            return EqCmd.CMDUsableResult.ITEM_USE;
        }
        if (this.use_capacity && this.capacity.value_left <= 0f)
        {
            return EqCmd.CMDUsableResult.CAPACITY_EMPTY;
        }
        // Example: max_unit 3, two registered units and one pending unit give 3, and 3 >= 3
        // returns UNIT_MAX.
        if (this.max_unit.value > 0f)
        {
            int num = this.reg_units.Count + this.pending_unit_num;
            if (this.worker != null)
            {
                num += this.worker.jobs;
            }
            if ((float)num >= this.max_unit.value)
            {
                Debug.Log("UNIT_MAX!");
                return EqCmd.CMDUsableResult.UNIT_MAX;
            }
        }
        using (List<Effect>.Enumerator enumerator = this.effect_host.effects.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                if (enumerator.Current is CmdEffect && !(enumerator.Current as CmdEffect).CanUse())
                {
                    return EqCmd.CMDUsableResult.CMD_EFFECT;
                }
            }
        }
        return EqCmd.CMDUsableResult.OK;
    }

    /// <summary>
    /// Fog is checked only when the record sets ignore_fow to false, because the default is true.
    /// Land, building proximity and hero range are checked only where they apply. Any non-OK result
    /// shows the error hint before returning.
    /// </summary>
    public virtual EqCmd.CMDUsableResult IsCMDCastable_Pos(Vector3 wpos)
    {
        EqCmd.CMDUsableResult cmdusableResult = EqCmd.CMDUsableResult.OK;
        if (!this.sd.main.GetAsBool("ignore_fow", true) && !STG.self.fow.QuerryPosVisible(wpos))
        {
            cmdusableResult = EqCmd.CMDUsableResult.FOW;
        }
        else
        {
            if (this.sd.main.GetAsBool("req_land", false) && (!STG.self.map_manager.dic_tiles.ContainsKey(STG.toGrid(wpos)) || STG.self.map_manager.dic_tiles[STG.toGrid(wpos)].terrain_eva != MapDesignTileEva.GROUND))
            {
                cmdusableResult = EqCmd.CMDUsableResult.NO_LAND;
            }
            else if (this.skill != null)
            {
                // With "to_bd" set, the cast needs a player BD unit that has a collider and lies
                // within the skill's mark_size of wpos.
                bool flag = true;
                if (this.HasValue("to_bd") && base.Get<bool>("to_bd").value)
                {
                    flag = false;
                    using (Dictionary<STG_Unit, bool>.KeyCollection.Enumerator enumerator = STG.self.unit_manager.player.Keys.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            STG_Unit stg_Unit = enumerator.Current;
                            if (!stg_Unit.no_collider)
                            {
                                float num = this.skill.sd_skill.mark_size;
                                if (stg_Unit.sd.unit_type == UNIT_TYPE.BD && Vector2.Distance(wpos, stg_Unit.transform.position) < num)
                                {
                                    flag = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (!flag)
                {
                    cmdusableResult = EqCmd.CMDUsableResult.NEED_BD;
                }
                else if (this.cast_range.value > 0f && (STG.self.hero_unit == null || STG.self.hero_unit.dead || Vector2.Distance(STG.self.hero_unit.transform.position, wpos) > this.cast_range.value))
                {
                    cmdusableResult = EqCmd.CMDUsableResult.OUT_OF_RANGE;
                }
                else
                {
                    // Global handlers get the result by reference and may change it to any value,
                    // including back to OK or to a failure.
                    SingletonCMN<GlobalEvent>.self.EVENT_SKILL_CAST_BEFORE?.Invoke(ref wpos, ref cmdusableResult);
                }
            }
        }
        if (cmdusableResult != EqCmd.CMDUsableResult.OK)
        {
            this.HintSkillError(wpos, cmdusableResult);
        }
        return cmdusableResult;
    }

    /// <summary>
    /// Total DoCastCMD calls per paid cast: one, plus multi_cast, plus the campaign bonus for the
    /// subclass when a stage is running. For example, a TROOP with multi_cast 1 and multi_train 2
    /// casts 4 times.
    /// </summary>
    public int GetMultiCastNum()
    {
        int num = 1 + (int)this.multi_cast.value;
        if (STG.self != null)
        {
            if (this is EqCmd_TROOP)
            {
                num += (int)STG.level_data.cpscript.cp_data.multi_train.value;
            }
            else if (this is EqCmd_BD)
            {
                num += (int)STG.level_data.cpscript.cp_data.multi_build.value;
            }
            else if (this is EqCmd_SKILL)
            {
                num += (int)STG.level_data.cpscript.cp_data.multi_cast.value;
            }
        }
        return num;
    }

    /// <summary>
    /// The floating text is the localized UI string keyed by the result name. It also leaves
    /// selecting mode and clears the selected button.
    /// </summary>
    protected void HintSkillError(Vector2 wpos, EqCmd.CMDUsableResult result)
    {
        VEffect.CreateAtPos("SKILL_CAST_ERROR", wpos, null, true, 0f);
        FloatText.CreateFloatText(ConstData.Wrap_Red(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", result.ToString(), true)), wpos, 0.8f);
        SingletonCMN<SFX>.self.Play(SFX.lib.ac_menu_click_error, SoundChannel.UI, true);
        STG.self.ExitSelecting();
        STG.self.SelectButton(null);
    }

    /// <summary>
    /// Returns false on an unusable result, playing the extra insufficient voice only for
    /// CAN_NOT_AFFORD. On success it raises events, reserves population for all multi-casts, uses
    /// one charge and one use, and pays costs once, not once per multi-cast. Then it calls
    /// DoCastCMD once per multi-cast.
    /// </summary>
    public virtual bool CastCMD_Single(Vector2 wpos, bool cost_res = true)
    {
        EqCmd.CMDUsableResult cmdusableResult = this.IsCMDUsable(cost_res);
        if (cmdusableResult != EqCmd.CMDUsableResult.OK)
        {
            if (cmdusableResult == EqCmd.CMDUsableResult.CAN_NOT_AFFORD)
            {
                SingletonCMN<SFX>.self.Play(SFX.lib.voice_insufficient, SoundChannel.VOICE, true);
            }
            SingletonCMN<SFX>.self.Play(SFX.lib.ac_menu_click_error, SoundChannel.UI, true);
            return false;
        }
        SingletonCMN<GlobalEvent>.self.CMD_USE?.Invoke(this);
        this.EVENT_CMD_USE?.Invoke(this);
        int multiCastNum = this.GetMultiCastNum();
        SingletonCMN<SFX>.self.Play(SFX.lib.ac_menu_click, SoundChannel.UI_HIGH, true);
        // The reservation covers every multi-cast: 3 casts at pop_cost 2 add 6 to temp_unit_pop.
        if (this.pop_cost.value > 0f)
        {
            STG.self.unit_manager.temp_unit_pop += multiCastNum * (int)this.pop_cost.value;
            STG.self.unit_manager.pop_dirty = true;
        }
        if (this.use_charges)
        {
            this.charger.Use(1f);
        }
        if (this.use_use_times)
        {
            this.use_times_manager.Use();
        }
        if (cost_res)
        {
            STG.self.metal -= this.GetFinalPrice_Metal();
            STG.self.eng -= this.GetFinalPrice_Eng();
            STG.self.ammo -= this.GetFinalPrice_Ammo();
            STG.self.build_charge -= this.cost_bd_charge.value;
        }
        for (int i = 0; i < multiCastNum; i++)
        {
            // BD casts keep the same spot. For other types wpos is shifted cumulatively, so after
            // the first cast each position adds another random step of up to 0.3 to the previous
            // one.
            if (!(this is EqCmd_BD) && i != 0)
            {
                wpos += UnityEngine.Random.insideUnitCircle * 0.3f;
            }
            this.DoCastCMD(wpos);
        }
        return true;
    }

    /// <summary>
    /// In a level it removes the command's button. Outside a level, STG.self is null, so it
    /// unequips the command from the campaign hero instead.
    /// </summary>
    public void RemoveSelf()
    {
        this.to_be_del = true;
        if (STG.self != null)
        {
            STG.self.RemoveCmdBtn(this);
            return;
        }
        CPMENU.cpscript.heroData.RemoveEquipped(this, true);
    }

    /// <summary>
    /// Does nothing here; subclasses override it to carry out the actual cast at wpos.
    /// </summary>
    public virtual void DoCastCMD(Vector2 wpos)
    {
    }

    /// <summary>
    /// Refund = 0.01 × refund × cost_metal / (1 + multi_cast). With refund 50, cost 100 and
    /// multi_cast 1 this is 0.5 × 100 / 2 = 25 metal, shown as floating text at the unit.
    /// </summary>
    protected void OnUnitDie(STG_Unit unit)
    {
        if (this.refund.value > 0f)
        {
            float num = 0.01f * this.refund.value * this.cost_metal.value / (1f + this.multi_cast.value);
            STG.self.GetFloatText().Show(ConstData.ToStrColor(num, 0f, 0f, 0f), unit.transform.position, 0.8f);
            STG.self.metal += num;
        }
    }

    /// <summary>
    /// Returns a fixed 25 regardless of the command or its costs.
    /// </summary>
    public int GetSellPrice()
    {
        return 25;
    }

    /// <summary>
    /// Activated by Enable and deactivated by Disable and Destroy. SaveOb and CopyFrom do not
    /// include it.
    /// </summary>
    public List<CmdUpgrade> hero_up = new List<CmdUpgrade>();

    public List<CmdUpgrade> upgrades = new List<CmdUpgrade>();

    public bool is_show = true;

    /// <summary>
    /// Starts true, so a new command counts as enabled until Disable is called.
    /// </summary>
    private bool _enable = true;

    /// <summary>
    /// Units counted against max_unit; OnGameStart clears the list at each level start.
    /// </summary>
    public List<STG_Unit> reg_units = new List<STG_Unit>();

    public int icon_index = -1;

    /// <summary>
    /// Named numbers that persist through SaveOb and LoadOb and are copied by CopyFrom.
    /// </summary>
    public Dictionary<string, float> dic_savable_value = new Dictionary<string, float>();

    /// <summary>
    /// Results returned by IsCMDUsable and IsCMDCastable_Pos. HintSkillError uses each name as its
    /// localization key, so renaming a member changes the text that is looked up.
    /// </summary>
    public enum CMDUsableResult
    {
        OK,
        ITEM_USE,
        NOT_RESEARCH,
        CHARGE,
        CAN_NOT_AFFORD,
        BD_BRANDWIDTH,
        HERO_SKILL_WITHOUT_HERO,
        POP_MAX,
        UNIT_MAX,
        BD_TERRAIN,
        LOCKED,
        UPGRADING,
        CAPACITY_EMPTY,
        CMD_EFFECT,
        FOW,
        NO_LAND,
        NEED_BD,
        OUT_OF_RANGE,
        BLOCK
    }
}
