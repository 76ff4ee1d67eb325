/*
 * Runs one battlefield unit from creation to removal. The static Create methods make a GameObject,
 * have the SD_UNIT record add the unit component, then fill it through SetData, which runs
 * InitData, SetMove, SetAnimation, SetWeapon and InitEffect in that order, so the mover, model,
 * hit-point bar and AI exist before born effects and addons start. Each frame Update hands off to
 * OnGameUpdate, which ticks AI, mover, addons, effects, timers, fog visibility and collider while
 * the unit lives. OnDam spends shield before hit points and routes a kill into Die, whose DoDie
 * runs a frame later and ends in Release.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using RTSTools;
using UnityEngine;
using UnityEngine.AI;

public class STG_Unit : MonoBehaviour
{
    /// <summary>
    /// Static definition of the unit; SetData replaces it, and InitData, SetMove, death and tile
    /// logic all read unit type, race and settings from it.
    /// </summary>
    public SD_UNIT sd;
    /// <summary>
    /// Command this unit was created from; it is null for units made straight from an SD_UNIT, and
    /// DoDie uses it to unregister the unit and to feed revive markers.
    /// </summary>
    public EqCmd cmd;

    public UnitData unit_data;
    public WeaponData wp_data;
    public SD_Model cur_model_sd;

    public float sorting_value = 1;

    public bool is_core_unit;
    public bool important;

    public bool spawned;

    public float unit_cost_metal;

    /// <summary>
    /// Remaining lifetime in game seconds; it only counts down while max_life_time is above zero,
    /// and EarlyInit sets max_life_time to -1, so units are untimed until something sets both.
    /// </summary>
    public float life_time = -1f;
    public float max_life_time = -1f;

    public List<SuperMod> data_mods = new List<SuperMod>();

    public List<Effect> unit_born_effects = new List<Effect>();

    /// <summary>
    /// Lets InitData reset hp and shield damage only on the first setup, so damage taken carries
    /// over when the unit is rebuilt by a transform.
    /// </summary>
    private bool first_init = true;

    public Fraction fraction;
    /// <summary>
    /// Last fraction applied to the GameObject layer; OnGameUpdate compares it with fraction to
    /// notice changes made by ChangeFraction or anything else.
    /// </summary>
    private Fraction last_fraction;

    [HideInInspector] public Unit_Move move;
    [HideInInspector] public Unit_AI unit_ai;
    [HideInInspector] public UnitAni ani;

    public EffectHost effect_host;
    [HideInInspector] public List<UnitAddon> addons;

    [HideInInspector] public MiniIcon_Unit mini_icon;

    public UnitGroup unit_group;
    public bool stationed = false;
    public UnitEnterTrigger station_trigger;

    public bool in_shadow;

    public float sp_value = 0;
    public float sp_value_max = -1f;

    public float pop_cost;

    public bool is_body_show = true;

    /// <summary>
    /// Damage is stored as an amount taken rather than as current hp, so cur_hp is max_hp minus
    /// reduced_hp and follows any change of the maximum; energy and shield work the same way.
    /// </summary>
    public float reduced_hp;
    public float reduced_eng;
    public float reduced_shd;
    /// <summary>
    /// Seconds of game time since this unit last dealt or took damage; OnDam and OnAttackOtherUnit
    /// set it back to zero.
    /// </summary>
    public float non_battle_timer;

    /// <summary>
    /// Grid cell of the unit; InitData sets it for buildings from their footprint and OnSecond
    /// refreshes it for every other unit, and UpdateTileEffect reads the tile under this cell.
    /// </summary>
    public Inctor2 bd_pos;
    public NewBar hpbar;
    protected SpriteRenderer floor_img;

    public ShadowData sdata;

    public FOWRevealer fow_revealer;

    public GameObject target_ind;

    public bool ignore_command = false;

    public bool neutral = false;

    /// <summary>
    /// ActionRef handlers receive their arguments by reference, so a subscriber can rewrite the
    /// values before the caller uses them, as OnDam does with EVENT_HURT_BEFORE.
    /// </summary>
    public ActionRef<STG_Unit, float> EVENT_CAUSE_DAMAGE_BEFORE;
    /// <summary>
    /// Raised in OnDam before shields and hp are touched; handlers can change attacker, target and
    /// damage amount.
    /// </summary>
    public ActionRef<STG_Unit, STG_Unit, float> EVENT_HURT_BEFORE;

    public Action<STG_Unit> SELF_FRACTION_CHANGE;
    public Action TARGET_FRACTION_CHANGE;
    public Action<UnitGroup> EVENT_GROUP;

    public Action<STG_Unit, float> EVENT_DAMAGE_TARGET;
    public Action<STG_Unit> EVENT_Killed;
    public Action<STG_Unit> EVENT_Kill;
    public Action<STG_Unit> EVENT_Critical;
    public Action<STG_Unit> EVENT_Die;
    public Action<STG_Unit> EVENT_DieEnd;
    public Action<STG_Unit, STG_Unit, bool> EVENT_Hurt;
    public Action EVENT_Evade;
    public Action<Vector3> EVENT_WARP;

    public Action EVENT_ATTACK;
    public Action EVENT_ATK_END;

    public Action EVENT_TRIGGER;
    public Action EVENT_BACKSWING;

    public Action<Vector2> EVENT_PJT_HIT;

    private GameObject atk_range;
    private GameObject atk_range_min;

    private float last_hint = 0;
    private float last_dam_alert = 0;

    public bool leave_corpse = false;

    /// <summary>
    /// HideUnitBody pushes visuals 15 units back along z and ShowUnitBody pulls them forward by the
    /// same amount, so the two calls must alternate or the parts drift.
    /// </summary>
    private readonly Vector3 HIDE_BACK_DIS = new Vector3(0, 0, -15f);

    public bool dead;
    /// <summary>
    /// Die and DieAlt set these three flags before DoDie reads them to choose effects, animation
    /// and release timing.
    /// </summary>
    private bool play_die_effect = true;
    private bool play_die_ani = true;
    private bool use_alt_die_ani = false;

    /// <summary>
    /// Collects game time so OnSecond fires once per accumulated second.
    /// </summary>
    private float second_timer = 0;
    private Effect tile_effect;
    /// <summary>
    /// Tile effect definition currently applied; UpdateTileEffect swaps the effect only when the
    /// tile's effect differs from this.
    /// </summary>
    private SD_Effect last_tile_effect_sd;

    /// <summary>
    /// True while proc_Activate counts down the activation animation.
    /// </summary>
    public bool activating;
    private GameObject selector;
    private bool show_select;

    /// <summary>
    /// Reads true when unit_data is null or has no targetable value, so only an explicit false
    /// hides the unit; DoDie sets it false when a death animation plays.
    /// </summary>
    public bool targetable { get { return unit_data == null || unit_data.targetable == null || unit_data.targetable.value; } }

    /// <summary>
    /// Lowers the sort value only once hp falls to half or below: row 3 at 80% hp stays 3, at 40%
    /// hp becomes 2.6.
    /// </summary>
    public void UpdateSorintValue()
    {
        sorting_value = sd.row - (cur_hp_percent > 0.5f ? 0f : cur_hp_percent);
    }

    /// <summary>
    /// When unit_data is null these read zero, which is the case after Release clears it.
    /// </summary>
    public float cur_hp { get { return unit_data == null ? 0 : unit_data.max_hp.value - reduced_hp; } }
    public float cur_hp_percent { get { return unit_data == null ? 0 : cur_hp / unit_data.max_hp.value; } }

    public float cur_eng { get { return unit_data == null ? 0 : unit_data.max_eng.value - reduced_eng; } }
    public float cur_eng_percent
    {
        get
        {
            if (unit_data == null) return 0;
            // A unit without energy reports full energy, so energy bars and checks treat it as
            // never drained.
            if (unit_data.max_eng.value <= 0) return 1f;

            return cur_eng / unit_data.max_eng.value;
        }
    }

    public float cur_shd { get { return unit_data == null ? 0 : unit_data.max_shd.value - reduced_shd; } }
    public float cur_shd_percent
    {
        get
        {
            if (unit_data == null) return 0;
            // As with energy, a unit without a shield reports a full shield percent.
            if (unit_data.max_shd.value <= 0) return 1f;

            return cur_shd / unit_data.max_shd.value;
        }
    }

    /// <summary>
    /// Builds a unit straight from a definition, with no command attached and pop_cost left at
    /// zero.
    /// </summary>
    public static STG_Unit CreateUnit(SD_UNIT sd, Fraction fraction, Vector2 pos)
    {
        GameObject go = new GameObject();
        STG_Unit unit = sd.AddClassComponent(go);
        if (unit == null)
        {
            Debug.LogError("CAN NOT FIND STG_Unit CLASS FROM " + sd.main.name);
            return null;
        }

        // EarlyInit must come first because it creates unit_data, wp_data and effect_host, which
        // SetData fills.
        unit.EarlyInit();

        // Fraction and position are set before SetData because InitData reads both: fraction for
        // the monster speed penalty and fog revealer, position for a building's grid cell.
        unit.fraction = fraction;
        unit.transform.position = pos;

        unit.SetData(sd);

        // Registration comes last so the unit manager only sees a fully set-up unit.
        STG.self.unit_manager.RegUnitCreate(unit);
        return unit;
    }

    /// <summary>
    /// Builds the command's main unit, copying the command's unit and weapon data instead of
    /// reading the plain definition.
    /// </summary>
    public static STG_Unit CreateUnitWithCMD(EqCmd cmd, Fraction fraction, Vector2 pos)
    {
        GameObject go = new GameObject();
        STG_Unit unit = cmd.unit_main.sd.AddClassComponent(go);
        if (unit == null)
        {
            Debug.LogError("CAN NOT FIND STG_Unit CLASS FROM " + cmd.unit_main.sd.main.name);
            return null;
        }

        unit.EarlyInit();

        unit.fraction = fraction;
        unit.transform.position = pos;

        unit.cmd = cmd;

        unit.SetData(cmd.unit_main, cmd.weapon_main);

        // Population cost comes from the command, read after SetData.
        unit.pop_cost = cmd.pop_cost.value;

        // Command listeners are told before the unit manager registers the unit.
        cmd.EVENT_UNIT_CREATE?.Invoke(unit);

        STG.self.unit_manager.RegUnitCreate(unit);
        return unit;
    }

    /// <summary>
    /// Builds the command's summoned unit; returns null without creating anything when the command
    /// has no summon.
    /// </summary>
    public static STG_Unit CreateUnitAsSMN(EqCmd cmd, Fraction fraction, Vector2 pos)
    {
        if (cmd.unit_smn == null) return null;
        GameObject go = new GameObject();
        STG_Unit unit = cmd.unit_smn.sd.AddClassComponent(go);
        if (unit == null)
        {
            Debug.LogError("CAN NOT FIND STG_Unit CLASS FROM " + cmd.unit_smn.sd.main.name);
            return null;
        }

        unit.EarlyInit();

        unit.fraction = fraction;
        unit.transform.position = pos;

        unit.cmd = cmd;
        // Only skill commands charge population for their summon; other commands summon at zero
        // cost.
        if (cmd is EqCmd_SKILL) unit.pop_cost = cmd.pop_cost.value;
        else unit.pop_cost = 0;

        unit.SetData(cmd.unit_smn, cmd.weapon_smn);

        cmd.EVENT_UNIT_SMN?.Invoke(unit);

        STG.self.unit_manager.RegUnitCreate(unit);
        return unit;
    }

    /// <summary>
    /// Creates the per-unit data holders and hooks the max-hp listener; it must run once, before
    /// any SetData call.
    /// </summary>
    public virtual void EarlyInit()
    {
        unit_data = new UnitData();
        unit_data.Init();

        wp_data = new WeaponData();
        wp_data.Init();

        wp_data.owner_unit = this;

        effect_host = new EffectHost();
        effect_host.unit = this;

        max_life_time = -1;
        last_tile_effect_sd = null;

        gameObject.AddComponent<Unit_FX>();

        addons = new List<UnitAddon>();

        // Keeps the damage fraction when max hp changes; Release removes this handler.
        unit_data.max_hp.EventValueChanged += OnMax_HP_Change;
    }

    /// <summary>
    /// Sets up the unit from copied command data instead of a definition; the weapon comes from the
    /// supplied weapon data, else from the definition's weapon name, else none.
    /// </summary>
    public void SetData(UnitData other_unit_data, WeaponData unit_wp_data)
    {
        sd = other_unit_data.sd;
        // Values are copied into this unit's own UnitData, so mods added here do not touch the
        // source.
        unit_data.CopyFrom(other_unit_data);

        InitData();
        SetMove();

        // A positive model id selects a model variant named by appending the id to the base model
        // name.
        if (unit_data.model_id.value > 0)
        {
            Debug.Log("Load complex unit model: " + sd.model + "_" + unit_data.model_id.value);
            SetAnimation(sd.model + "_" + unit_data.model_id.value, sd.model_scale);
        }
        else
        {
            SetAnimation(sd.model, sd.model_scale);
        }

        // An unknown weapon name in the definition leaves SetWeapon uncalled, so the previous AI,
        // if any, stays.
        if (unit_wp_data != null)
        {
            SetWeapon(unit_wp_data.sd, unit_wp_data);
        }
        else if (sd.weapon != "")
        {
            string wp_name = sd.weapon;
            if (SDBase<SD_Weapon>.Has(wp_name, true))
            {
                SetWeapon(SDBase<SD_Weapon>.dic[wp_name]);
            }
        }
        else
        {
            SetWeapon(null);
        }

        InitEffect();

        //Init addons

        var _addons = GetComponents<UnitAddon>().Where(a => !addons.Contains(a)).ToArray();
        // Only addons not already in the list are added and initialised, so repeated SetData calls
        // during transforms never initialise the same addon twice.
        addons.AddRange(_addons);

        foreach (var addon in _addons)
        {
            addon.Init(this);
        }
    }

    /// <summary>
    /// Scales damage taken with the new maximum so the hp percent stays the same: 25 damage on max
    /// 100, then max 200, becomes 50 damage, still 75% hp.
    /// </summary>
    public void OnMax_HP_Change(float old_max, float new_max)
    {
        reduced_hp = new_max * (reduced_hp / old_max);
    }
    /// <summary>
    /// Starts a timed transform: alternate death animation, wait for it, rebuild from the command
    /// or definition, then play activation before calling cb.
    /// </summary>
    public void Transform(SD_UNIT sd_unit_transform, EqCmd cmd = null, Action cb = null)
    {
        StartCoroutine(proc_Transform(sd_unit_transform, cmd, cb));
    }
    IEnumerator proc_Transform(SD_UNIT sd_unit_transform, EqCmd cmd, Action cb = null)
    {
        ani.PlayDieAnimation(true);

        // Waits the alternate death animation length in real scaled time before swapping data, so
        // the old model finishes its animation first.
        yield return new WaitForSeconds(ani.death_ani_alt_time);

        if (cmd != null) SetData(cmd.unit_main, cmd.weapon_main);
        else SetData(sd_unit_transform);
        DoActivate(cb);
    }

    /// <summary>
    /// Swaps only the model, keeping data, weapon and AI.
    /// </summary>
    public void Transform(string module_name, Action cb = null)
    {
        StartCoroutine(proc_Transform(module_name, cb));
    }
    IEnumerator proc_Transform(string module_name, Action cb = null)
    {
        ani.PlayDieAnimation(true);

        yield return new WaitForSeconds(ani.death_ani_alt_time);

        // Scale is forced to 1 here, ignoring the definition's model scale.
        SetAnimation(module_name, 1f);

        DoActivate(cb);
    }

    /// <summary>
    /// Rebuilds this unit in place as the command's summoned unit, then fires the command's summon
    /// event just as CreateUnitAsSMN does.
    /// </summary>
    public void TransformAsCMD_SMN_Unit(EqCmd cmd = null, Action cb = null)
    {
        StartCoroutine(proc_Transform_SMN_Unit(cmd, cb));
    }
    IEnumerator proc_Transform_SMN_Unit(EqCmd cmd, Action cb)
    {
        ani.PlayDieAnimation(true);

        yield return new WaitForSeconds(ani.death_ani_alt_time);

        SetData(cmd.unit_smn, cmd.weapon_smn);

        cmd.EVENT_UNIT_SMN?.Invoke(this);

        DoActivate(cb);
    }

    /// <summary>
    /// Same pipeline as the command-based SetData, but values come from the definition and the fog
    /// shadow state is refreshed at the end.
    /// </summary>
    public void SetData(SD_UNIT sd_)
    {
        sd = sd_;

        // UnitData.SetData rebuilds values from the definition rather than copying another unit.
        unit_data.SetData(sd);

        InitData();
        SetMove();

        if (unit_data.model_id.value > 0)
        {
            SetAnimation(sd.model + "_" + unit_data.model_id.value, sd.model_scale);
        }
        else
        {
            SetAnimation(sd.model, sd.model_scale);
        }

        if (sd.weapon != "")
        {
            if (SDBase<SD_Weapon>.Has(sd.weapon, true))
            {
                SetWeapon(SDBase<SD_Weapon>.dic[sd.weapon]);
            }
        }
        else
        {
            SetWeapon(null);
        }

        InitEffect();

        //Init addons
        var _addons = GetComponents<UnitAddon>().Where(a => !addons.Contains(a)).ToArray();
        addons.AddRange(_addons);

        foreach (var addon in _addons)
        {
            addon.Init(this);
        }

        // Refreshes fog visibility at once so a rebuilt monster does not show for a frame inside
        // the fog.
        UpdateShadow();
    }

    /// <summary>
    /// Replaces the visual model: the old model's addons are released, a pooled model is spawned
    /// and bound, then shadow, floor image, hp bar, target indicator and model addons are rebuilt
    /// around it.
    /// </summary>
    public virtual void SetAnimation(string model_name, float scale = 1f)
    {
        // NONE keeps the current model and all its attached visuals unchanged.
        if (model_name == "NONE") return;
        // A name found in the model table resolves to its model path, falling back to the second
        // path when the resource manager has no animation for the first; any other name is used as
        // a path directly.
        if (SDBase<SD_Model>.Has(model_name, false))
        {
            cur_model_sd = SDBase<SD_Model>.dic[model_name];
            model_name = cur_model_sd.model_path;
            if (!SingletonCMN<UnitResManager>.self.HasAni(model_name))
            {
                model_name = cur_model_sd.model_path_2;
            }
        }

        // Addons that live on the old model's transform are released and dropped; the list is
        // walked backwards over a copy so removing items is safe.
        if (ani != null)
        {
            var _addons = addons.ToArray();
            for (int i = _addons.Length - 1; i >= 0; i--)
            {
                UnitAddon addon = _addons[i];
                if (addon.transform == ani.transform)
                {
                    addon.OnRelease(this);
                    addons.Remove(addon);
                }
            }

            ani.Release();
        }

        // The model comes from a pool and is parented at the unit origin; ani.Release on the next
        // swap hands it back.
        ani = SingletonCMN<UnitResManager>.self.SpawnAniWithPool(model_name, scale);
        ani.transform.SetParent(this.transform);
        ani.transform.localPosition = Vector3.zero;

        ani.DoShow();
        ani.BindUnit(this);

        // Lets any component on the model react to the new definition without needing a receiver.
        ani.BroadcastMessage("OnSetAnimation", this.sd, SendMessageOptions.DontRequireReceiver);

        // When the weapon's attack timing was not set in the model data, charge and backswing are
        // taken from the new model's animation timings.
        if (unit_ai && unit_ai.reloader && unit_ai.reloader.attacking_setting.not_found_in_model)
        {
            unit_ai.reloader.attacking_setting.charge = ani.atk_charge_time;
            unit_ai.reloader.attacking_setting.backswing = ani.atk_back_swing_time;
        }

        //Init shadow
        if (sdata != null)
        {
            // The old shadow registration is detached before a new one is made for the new model.
            sdata.bo = null;
            sdata = null;
        }
        // Models without a shadow definition leave sdata null.
        if (ani.res.SHD_DEF)
        {
            sdata = STG.self.shadow_system.RegBto(this, ani.res.SHD_DEF);
        }

        // Any previous floor image is destroyed so swaps never stack them.
        if (floor_img)
        {
            Destroy(floor_img.gameObject);
        }
        floor_img = null;

        if (ani.res.FLOOR_IMG)
        {
            floor_img = Instantiate(ani.res.FLOOR_IMG.gameObject, transform).GetComponent<SpriteRenderer>();
        }

        // The hp bar is rebuilt on every model swap because its position and size come from the
        // model.
        SetHPBar(ani.res, scale);

        //Create new target ind
        if (target_ind)
        {
            Destroy(target_ind.gameObject);
        }
        target_ind = null;
        // A fresh indicator is built from a shared prefab but placed and sized to match the
        // model's own indicator marker.
        if (ani.res.TARGET_IND != null)
        {
            var ind_prefab = Resources.Load<GameObject>("TARGET_IND");
            target_ind = Instantiate(ind_prefab, transform);
            target_ind.transform.localPosition = ani.res.TARGET_IND.transform.localPosition;
            target_ind.GetComponent<SpriteRenderer>().size = ani.res.TARGET_IND.GetComponent<SpriteRenderer>().size;
        }
        // Indicators start hidden until targeting shows them.
        SetTargetInd(false);

        // Model addons are initialised after all visuals exist so they can use them.
        var comps = ani.GetComponents<UnitAddon>();

        foreach (var addon in comps)
        {
            addon.Init(this);
        }

        addons.AddRange(comps);
    }

    /// <summary>
    /// Destroys any existing bar and builds a new one, placed and scaled from the model's bar
    /// definition when present.
    /// </summary>
    public void SetHPBar(UnitRes res, float scale)
    {
        if (hpbar != null)
        {
            Destroy(hpbar.gameObject);
        }
        hpbar = null;

        float hp_bar_scale = 1;

        // The bar definition's x scale multiplies the model scale: a bar def at 0.8 with model
        // scale 1.5 gives InitSize(1.2).
        if (res.BAR_DEF) hp_bar_scale = res.BAR_DEF.transform.localScale.x;

        GameObject hp_bar_go = Instantiate(Resources.Load<GameObject>("NewBar"), transform);

        // Without a bar definition the bar sits half a unit above the origin.
        if (res.BAR_DEF)
            hp_bar_go.transform.localPosition = res.BAR_DEF.localPosition * scale;
        else
            hp_bar_go.transform.localPosition = new Vector2(0, 0.5f);

        hpbar = hp_bar_go.GetComponent<NewBar>();
        hpbar.unit = this;
        hpbar.InitSize(scale * hp_bar_scale);
        hpbar.Update();
    }

    /// <summary>
    /// Hides the body by pushing visuals back in z rather than disabling them; movement, mini icon,
    /// shadow and selector are switched off.
    /// </summary>
    public void HideUnitBody()
    {
        is_body_show = false;

        if (ani)
        {
            ani.transform.position += HIDE_BACK_DIS;
        }

        if (hpbar)
        {
            hpbar.transform.position += HIDE_BACK_DIS;
        }

        if (floor_img)
        {
            floor_img.transform.position += HIDE_BACK_DIS;
        }

        if (target_ind)
        {
            target_ind.transform.position += HIDE_BACK_DIS;
        }

        // Movement is disabled so a hidden unit stays put until ShowUnitBody.
        if (move)
        {
            move.DisableMove();
        }

        if (mini_icon != null)
            mini_icon.enabled = false;

        // Dropping the shadow registration keeps a hidden unit from casting a shadow.
        if (sdata != null)
        {
            sdata.bo = null;
        }

        sdata = null;
        HideSelector();
    }

    /// <summary>
    /// Undoes HideUnitBody and re-registers the shadow.
    /// </summary>
    public void ShowUnitBody()
    {
        is_body_show = true;

        if (ani)
        {
            ani.transform.position -= HIDE_BACK_DIS;
            // Rebinding resets the animator after the body was hidden.
            ani.animator?.Rebind();
        }

        if (hpbar)
        {
            hpbar.transform.position -= HIDE_BACK_DIS;
        }

        if (floor_img)
        {
            floor_img.transform.position -= HIDE_BACK_DIS;
        }

        if (target_ind)
        {
            target_ind.transform.position -= HIDE_BACK_DIS;
        }

        if (move)
        {
            move.EnableMove();
        }

        if (mini_icon != null)
            mini_icon.enabled = true;

        if (ani.res.SHD_DEF)
        {
            sdata = STG.self.shadow_system.RegBto(this, ani.res.SHD_DEF);
        }

        // Only player units get their selector back.
        if (fraction == Fraction.PLAYER)
        {
            ShowSelector();
        }
    }

    /// <summary>
    /// Flashes the target indicator once, scaling up then back, and hides it when the tween
    /// completes; nothing happens for a unit in fog.
    /// </summary>
    public void HintTargetIndOnce()
    {
        if (!target_ind) return;
        if (in_shadow) return;

        target_ind.gameObject.SetActive(true);
        target_ind.transform.DOScale(1.2f, 0.6f).SetLoops(1, LoopType.Yoyo).onComplete = () => { target_ind.gameObject.SetActive(false); };
    }

    /// <summary>
    /// Shows or hides the target indicator.
    /// </summary>
    public void SetTargetInd(bool v)
    {
        if (!target_ind) return;

        if (in_shadow)
        {
            target_ind.gameObject.SetActive(false);
        }

        target_ind.gameObject.SetActive(v);
    }

    /// <summary>
    /// Loads weapon data, then always replaces the AI component; without a weapon definition the
    /// unit gets an AI with no weapon data or reloader.
    /// </summary>
    public void SetWeapon(SD_Weapon sd_wp, WeaponData wpdata_source = null)
    {
        // Copied weapon data wins over the definition, so command units keep their modified weapon
        // values.
        if (wpdata_source != null)
        {
            wp_data.CopyFrom(wpdata_source);
        }
        else if (sd_wp != null) wp_data.SetData(sd_wp);

        // The old AI and its reloader are torn down first so the unit never runs two AIs.
        if (unit_ai != null)
        {
            unit_ai.OnRelease();
            if (unit_ai.reloader != null) Destroy(unit_ai.reloader);
            Destroy(unit_ai);
        }

        if (sd_wp == null)
        {
            unit_ai = gameObject.AddComponent<Unit_AI>();
            unit_ai.Init(this);
            return;
        }

        unit_ai = gameObject.AddComponent<Unit_AI>();
        unit_ai.wp_data = wp_data;

        unit_ai.Init(this);
        unit_ai.OnCreateReloader();

        // Only buildings get range circles, created hidden; Update toggles them with the map
        // render view.
        if (sd.unit_type == UNIT_TYPE.BD)
        {
            // A maximum-range circle is made only for ranges above 1.
            if (wp_data.attack_range.value > 1)
            {
                GameObject range_prefab = Resources.Load<GameObject>("MAX_RANGE");
                atk_range = Instantiate(range_prefab, transform);
                atk_range.transform.localPosition = Vector3.zero;
                // The circle's local scale is half the range: range 6 gives scale 3; the handler
                // below keeps the scale in step when the range changes.
                atk_range.transform.localScale = Vector3.one * wp_data.attack_range.value * 0.5f;
                atk_range.gameObject.SetActive(false);
                wp_data.attack_range.EventValueChanged += (old_v, new_v) => { atk_range.transform.localScale = Vector3.one * new_v * 0.5f; };
                MulColor color_setter = atk_range.GetComponent<MulColor>();
                // Color index 0 marks player circles and 1 monster circles; other fractions keep
                // the prefab color.
                if (fraction == Fraction.PLAYER)
                {
                    color_setter.setColor(0);
                }
                else if (fraction == Fraction.MONSTER)
                {
                    color_setter.setColor(1);
                }
            }

            // A minimum-range circle is made only when a minimum range exists, scaled the same
            // way.
            if (wp_data.attack_range_min.value > 0)
            {
                GameObject range_prefab = Resources.Load<GameObject>("MIN_RANGE");
                atk_range_min = Instantiate(range_prefab, transform);
                atk_range_min.transform.localPosition = Vector3.zero;
                atk_range_min.transform.localScale = Vector3.one * wp_data.attack_range_min.value * 0.5f;
                atk_range_min.gameObject.SetActive(false);
                wp_data.attack_range_min.EventValueChanged += (old_v, new_v) => { atk_range_min.transform.localScale = Vector3.one * new_v * 0.5f; };
                MulColor color_setter = atk_range_min.GetComponent<MulColor>();
                if (fraction == Fraction.PLAYER)
                {
                    color_setter.setColor(0);
                }
                else if (fraction == Fraction.MONSTER)
                {
                    color_setter.setColor(1);
                }
            }
        }
    }

    /// <summary>
    /// Replaces the mover with the component that matches the definition's move type; Init runs
    /// only when a mover was created.
    /// </summary>
    public void SetMove()
    {
        // The old mover is cleaned up and destroyed before the new one is added.
        if (move != null)
        {
            move.ClearUp();
            Destroy(move);
            move = null;
        }
        switch (sd.move_type)
        {
            case MOVE_TYPE.WALKER:
                move = gameObject.AddComponent<MOVE_WALKER>();
                break;
            case MOVE_TYPE.FLOAT:
                move = gameObject.AddComponent<MOVE_FLOAT>();
                break;
            case MOVE_TYPE.DRONE_WALKER:
                move = gameObject.AddComponent<MOVE_DRONE_WALKER>();
                break;
            case MOVE_TYPE.DRONE_FLOAT:
                move = gameObject.AddComponent<MOVE_DRONE_FLOAT>();
                break;
            case MOVE_TYPE.DRONE_SURROUND:
                move = gameObject.AddComponent<MOVE_DRONE_SURROUND>();
                break;
            case MOVE_TYPE.SURROUND:
                move = gameObject.AddComponent<MOVE_SURROUND_POS>();
                break;
            case MOVE_TYPE.SURROUND_NODE:
                move = gameObject.AddComponent<MOVE_SURROUND_NODE>();
                break;
            case MOVE_TYPE.BD:
                move = gameObject.AddComponent<MOVE_BD>();
                break;
            case MOVE_TYPE.TRAIN:
                move = gameObject.AddComponent<MOVE_TRAIN>();
                break;
        }
        // A move type with no case leaves move null, logs an error and skips Init.
        if (move == null)
        {
            Debug.LogError("移动类型丢失");
            return;
        }
        move.Init(this);
    }

    /// <summary>
    /// Final teardown: fires DieEnd, clears data, releases addons and the model, hides the object
    /// and destroys it after 3 seconds.
    /// </summary>
    public void Release()
    {
        // Unhooking must happen before unit_data is cleared, since the handler lives on that data.
        unit_data.max_hp.EventValueChanged -= OnMax_HP_Change;
        EVENT_DieEnd?.Invoke(this);

        // After this, cur_hp and the percents read zero and targetable reads true.
        unit_data = null;

        foreach (var addon in addons)
        {
            addon.OnRelease(this);
        }

        if (ani)
        {
            ani.Release();
        }

        // Deactivating at once and destroying later leaves time for listeners that still hold a
        // reference.
        gameObject.SetActive(false);
        Destroy(gameObject, 3f);
    }

    /// <summary>
    /// Applies definition-driven settings; it can run more than once, so it first removes every mod
    /// and born effect the last run added.
    /// </summary>
    public virtual void InitData()
    {
        // Mods are removed from the value that owns them, so repeated InitData calls do not stack
        // bonuses.
        foreach (var mod in data_mods)
        {
            mod.cv.RemoveMod(mod);
        }
        data_mods.Clear();

        // Born effects are removed from their hosts for the same reason.
        foreach (var eff in unit_born_effects)
        {
            eff.host.RemoveEffect(eff);
        }
        unit_born_effects.Clear();

        // A random suffix from 0 to 999 makes object names easier to tell apart.
        name = sd.name + "_" + UnityEngine.Random.Range(0, 1000);

        // Hp and shield damage are reset only on the first setup; energy damage is not reset here.
        if (first_init)
        {
            reduced_hp = 0;
            reduced_shd = 0;
            first_init = false;
        }

        // UpdateCollider picks up this flag on the next frame.
        no_collider = sd.no_collider;

        if (sd.main.Has("attract"))
        {
            unit_data.extra_attract.CreateMod(ModAction.ADD, sd.main.GetAsFloat("attract", 0), data_mods);
        }

        // Presence of the key adds the unit to the player building target list, whatever its
        // value; is_core_unit takes the value.
        if (sd.main.Has("is_core"))
        {
            is_core_unit = sd.main.GetAsBool("is_core");
            STG.self.unit_manager.player_bd_targets.Add(this);
        }

        important = sd.main.Has("important");

        // Monster units get a flat 0.5 cut to move speed.
        if (fraction == Fraction.MONSTER)
        {
            unit_data.move_speed.CreateMod(ModAction.ADD, 0.5f * (-1), data_mods);
        }

        if (sd.main.GetAsInt("hero", 0) == 1)
        {
            gameObject.AddComponent<Unit_Hero>();
        }

        // Player units reveal fog unless marked no_reveal: radius 6 for buildings and 5 for other
        // units.
        if (fraction == Fraction.PLAYER)
        {
            if (!sd.main.Has("no_reveal"))
            {
                if (sd.unit_type == UNIT_TYPE.BD)
                {
                    fow_revealer = STG.self.fow.AddRevealer(gameObject, 6f);
                }
                else
                {
                    fow_revealer = STG.self.fow.AddRevealer(gameObject, 5f);
                }
            }
        }

        // Units marked as souls get no mini icon; others reuse a child icon or create one.
        if (!sd.main.Has("is_soul"))
        {
            mini_icon = GetComponentInChildren<MiniIcon_Unit>();
            if (mini_icon == null)
            {
                var icon_prefab = Resources.Load<GameObject>("MINI_UNIT");
                var go = Instantiate(icon_prefab, transform);
                go.transform.localPosition = new Vector3(0f, 0f);
                mini_icon = go.GetComponent<MiniIcon_Unit>();
            }

            mini_icon.Init(this);
        }

        // A building's grid cell comes from its position; size-2 buildings are shifted by half a
        // cell first so the cell is their lower-left one.
        if (sd.unit_type == UNIT_TYPE.BD)
        {
            if (sd.bd_size == 2)
            {
                bd_pos = STG.toGrid(transform.position - new Vector3(0.5f, 0.5f));
            }
            else
            {
                bd_pos = STG.toGrid(transform.position);
            }

            // Size-3 buildings carve a capsule obstacle of radius 0.7 into the nav mesh, reusing
            // an existing obstacle component.
            if (sd.bd_size == 3)
            {
                NavMeshObstacle nav;
                if (!gameObject.TryGetComponent(out nav))
                {
                    nav = gameObject.AddComponent<NavMeshObstacle>();
                }
                nav.shape = NavMeshObstacleShape.Capsule;
                nav.center = new Vector3(0f, 0f, 1f);
                nav.radius = 0.7f;
                nav.carving = true;
            }
        }
        else
        {
            // Non-buildings lose any nav obstacle, which matters when a transform turns a building
            // into a unit.
            NavMeshObstacle nav;
            if (gameObject.TryGetComponent(out nav))
            {
                Destroy(nav);
            }
        }

        // These flags are re-read on every InitData run, so a transform can change them.
        ignore_command = sd.main.GetAsBool("ignore_command");
        neutral = sd.main.GetAsBool("neutral");

        leave_corpse = sd.gen_corpse;
    }

    /// <summary>
    /// Adds the definition's effects as permanent unit effects and records them so the next
    /// InitData can remove them; unknown effect names are skipped.
    /// </summary>
    public virtual void InitEffect()
    {
        foreach (var e in sd.effects)
        {
            if (SDBase<SD_Effect>.Has(e, true))
            {
                var eff = effect_host.AddUnitEffect_NEW(SDBase<SD_Effect>.dic[e], null, 1, -1, false, cmd);
                unit_born_effects.Add(eff);
            }
        }
    }

    /// <summary>
    /// Per-frame entry; does nothing while the game is paused.
    /// </summary>
    public virtual void Update()
    {
        if (STG.self.paused) return;

        // Range circles are visible only while the map render view is active.
        if (!STG.self.map_render_eng.gameObject.activeSelf)
        {
            if (atk_range) atk_range.SetActive(false);
            if (atk_range_min) atk_range_min.SetActive(false);
        }
        else
        {
            if (atk_range) atk_range.SetActive(true);
            if (atk_range_min) atk_range_min.SetActive(true);
        }

        mini_icon?.UpdateIcon();

        OnGameUpdate();
    }

    /// <summary>
    /// Healing lowers damage taken and clamps at zero, so hp never exceeds max.
    /// </summary>
    public void Heal(float value)
    {
        reduced_hp -= value;
        reduced_hp = Mathf.Max(reduced_hp, 0);
    }

    /// <summary>
    /// Heals a share of max hp: 0.25 on a 200 hp unit removes 50 damage.
    /// </summary>
    public void Heal_Percent(float value01)
    {
        reduced_hp -= unit_data.max_hp.value * value01;
        reduced_hp = Mathf.Max(reduced_hp, 0);
    }

    /// <summary>
    /// Game-time tick for a living unit; order matters because addons and effects see the AI and
    /// mover already updated this frame.
    /// </summary>
    public virtual void OnGameUpdate()
    {
        if (dead) return;

        if (unit_ai) unit_ai.OnGameUpdate();
        if (move) move.OnGameUpdate();

        if (show_select)
        {
            if (cmd != null)
                selector.gameObject.SetActive(true);
            else
                selector.gameObject.SetActive(true);
        }

        // The layer follows fraction, with OTHER for any fraction not listed; the unit manager is
        // told so its per-fraction lists stay right.
        if (last_fraction != fraction)
        {
            last_fraction = fraction;
            if (fraction == Fraction.PLAYER)
            {
                this.gameObject.layer = LayerMask.NameToLayer("PLAYER");
            }
            else if (fraction == Fraction.MONSTER)
            {
                this.gameObject.layer = LayerMask.NameToLayer("MONSTER");
            }
            else if (fraction == Fraction.CORPSE_P)
            {
                this.gameObject.layer = LayerMask.NameToLayer("CORPSE_P");
            }
            else if (fraction == Fraction.CORPSE_M)
            {
                this.gameObject.layer = LayerMask.NameToLayer("CORPSE_M");
            }
            else
            {
                this.gameObject.layer = LayerMask.NameToLayer("OTHER");
            }

            STG.self.unit_manager.UpdateFraction(this);
        }

        foreach (var addon in addons)
        {
            addon.OnGameUpdate();
        }

        // The remainder is kept, so 0.98 plus 0.05 gives 0.03 and OnSecond fires once per second
        // on average.
        if ((second_timer += STG.game_delta_time) > 1f)
        {
            second_timer -= 1f;
            OnSecond();
        }

        // Counts time without combat.
        non_battle_timer += STG.game_delta_time;

        // Unit data effects are refreshed before the host ticks its effects.
        unit_data.UpdateEffect(effect_host);
        effect_host.UpdateEffects();

        // Timed units die when their lifetime runs out; Die only marks them dead here and finishes
        // next frame.
        if (max_life_time > 0)
        {
            life_time -= STG.game_delta_time;
            if (life_time <= 0)
            {
                Die();
            }
        }

        // Stops the tick if the lifetime just ended.
        if (dead) return;

        // Energy recovers 1% of max per game second: max 200 regains 2 per second.
        if (unit_data.max_eng.value > 0)
        {
            if (reduced_eng > 0)
            {
                reduced_eng = reduced_eng - unit_data.max_eng.value * 0.01f * STG.game_delta_time;
            }
        }

        // Visual scale from unit data is applied every frame, overriding any other scale on the
        // transform.
        transform.localScale = Vector3.one * unit_data.visual_scale.value;

        UpdateShadow();
        UpdateCollider();
    }

    /// <summary>
    /// Sets in_shadow from the fog; monsters in fog hide their model, floor image and effects,
    /// other fractions stay visible.
    /// </summary>
    private void UpdateShadow()
    {
        if (ani != null)
        {
            in_shadow = !STG.self.fow.QuerryPosVisible(transform.position);
            if (fraction == Fraction.MONSTER)
            {
                ani.gameObject.SetActive(!in_shadow);
                effect_host.UpdateInShadow(in_shadow);
                if (floor_img)
                {
                    floor_img.gameObject.SetActive(!in_shadow);
                }
            }
            else
            {
                ani.gameObject.SetActive(true);
                if (floor_img)
                {
                    floor_img.gameObject.SetActive(true);
                }
            }
        }
    }

    public virtual bool OnTap()
    {
        return false;
    }

    public void OnAttackOtherUnit()
    {
        non_battle_timer = 0;
    }

    /// <summary>
    /// Applies one hit and returns true only if this hit killed the unit; persistent marks ongoing
    /// damage that skips alerts and nearby warnings.
    /// </summary>
    public virtual bool OnDam(float finalDamange, bool persistent = false, WeaponData atk_wpdata = null, STG_Unit attacker = null)
    {
        EVENT_Hurt?.Invoke(this, attacker, persistent);
        non_battle_timer = 0;

        // A direct hit on the player's core unit flashes the screen rim and, at most once per 5
        // seconds of Time.time, plays an under-attack voice.
        if (!persistent && fraction == Fraction.PLAYER && is_core_unit)
        {
            STG.self.ui.rim.Hit();

            if (Time.time > last_hint + 5f)
            {
                last_hint = Time.time;
                SingletonCMN<SFX>.self.Play(SFX.lib.voice_underattack, SoundChannel.VOICE, true);
            }
        }

        // Player units hit outside the camera view raise a mini-map alert at their position.
        if (fraction == Fraction.PLAYER)
        {
            Vector3 view_pos = Camera.main.WorldToViewportPoint(transform.position);

            if (!new Rect(0, 0, 1, 1).Contains(view_pos))
                STG.self.mini_alert.DoAlert(transform.position);
        }

        // A direct hit by a known attacker also warns nearby units, at most once per 5 seconds.
        if (attacker != null && !persistent)
        {
            if (attacker != null && Time.time > last_dam_alert + 5f)
            {
                last_dam_alert = Time.time;
                // The warning is sent only when the attacker is closer than 15 units.
                if (((attacker.transform.position - transform.position).magnitude < 15000f / 1000f))
                {
                    int mask = ConstData.GetLayerMask(fraction);
                    // Units within radius 4 on the layers ConstData gives for this fraction get
                    // EVENT_Hurt with persistent set to true; dead units and ones without AI or
                    // mover are skipped.
                    Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, 4f, mask);
                    foreach (var col in cols)
                    {
                        STG_Unit unit = col.GetComponent<STG_Unit>();
                        if (unit.dead) continue;
                        if (unit.unit_ai == null) continue;
                        if (unit.move == null) continue;

                        unit.EVENT_Hurt?.Invoke(unit, attacker, true);
                    }
                }
            }
        }

        // The target is passed by reference along with attacker and damage, so a handler can
        // change any of them.
        STG_Unit targ = this;
        EVENT_HURT_BEFORE?.Invoke(ref attacker, ref targ, ref finalDamange);

        // Any active shield absorbs the whole hit and loses one point, unless the weapon ignores
        // shields: 2 shield points stop the next two hits whatever their size.
        if (finalDamange > 0)
        {
            if (cur_shd > 0)
            {
                if (atk_wpdata == null || !atk_wpdata.ignore_shd.value)
                {
                    finalDamange = 0;
                    reduced_shd += 1;
                }
            }
        }

        // Hp damage is added to reduced_hp; cur_hp may go below zero, which counts as a kill.
        if (finalDamange > 0)
        {
            float remain = cur_hp;
            reduced_hp += finalDamange;
            finalDamange -= remain;
            // The dead check makes only the first lethal hit run the kill path.
            if (cur_hp <= 0f && !dead)
            {
                EVENT_Killed?.Invoke(attacker);
                Die();
                if (attacker != null)
                {
                    if (attacker.fraction == Fraction.PLAYER)
                    {
                        // Player kills give the exp for star 1, added only while a hero exists.
                        var exp = ConstData.GetExpByStar(1);
                        if (exp > 0)
                        {
                            if (STG.self.hero_unit != null)
                                STG.self.hero_level_manager.InterfaceAddExp(exp);
                        }
                    }
                    attacker.EVENT_Kill?.Invoke(this);
                }
                SingletonCMN<GlobalEvent>.self.EVENT_UNIT_KILLED?.Invoke(attacker, this);
                // The global killed event fires after Die, with the attacker possibly null.
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Body center offset from the model's target indicator marker; zero when there is no model or
    /// marker.
    /// </summary>
    public Vector2 GetLocalBodyCenter()
    {
        if (ani != null && ani.res.TARGET_IND != null)
        {
            return ani.res.TARGET_IND.transform.localPosition;
        }

        return Vector2.zero;
    }
    /// <summary>
    /// Head offset taken from the model size and center, used only when the model has a target
    /// indicator.
    /// </summary>
    public Vector2 GetLocalBodyHead()
    {
        if (ani.res.TARGET_IND != null)
        {
            return new Vector2(0f, ani.res.size.y) + ani.res.center;
        }

        return Vector2.zero;
    }

    public Vector2 GetBodyCenter()
    {
        return (Vector2)transform.position + GetLocalBodyCenter();
    }

    public Vector2 GetBodyHead()
    {
        return (Vector2)transform.position + GetLocalBodyHead();
    }

    /// <summary>
    /// A random point within 0.5 units of the body center.
    /// </summary>
    public Vector2 GetRandomInsideBody()
    {
        return GetBodyCenter() + UnityEngine.Random.insideUnitCircle * 0.5f;
    }

    /// <summary>
    /// Marks the unit dead at once so later hits are ignored, and defers the real death to the next
    /// frame; play_ani false skips both animation and death effects.
    /// </summary>
    public virtual void Die(bool play_ani = true)
    {
        if (dead) return;
        dead = true;
        play_die_ani = play_ani;
        play_die_effect = play_ani;

        StartCoroutine(proc_Die());
    }

    /// <summary>
    /// Like Die but skips death effects and uses the alternate death animation.
    /// </summary>
    public void DieAlt()
    {
        if (dead) return;
        dead = true;
        play_die_effect = false;
        use_alt_die_ani = true;

        StartCoroutine(proc_Die());
    }

    /// <summary>
    /// Waiting one frame lets the damage path that called Die finish before the unit is torn down.
    /// </summary>
    private IEnumerator proc_Die()
    {
        yield return null;
        DoDie();
    }

    /// <summary>
    /// Runs the death: stop, unregister, notify, clear effects, then either a revive marker or
    /// corpse, then effects and animation, and finally Release.
    /// </summary>
    protected virtual void DoDie()
    {
        if (move != null)
        {
            move.Stop();
        }
        if (hpbar != null)
        {
            Destroy(hpbar.gameObject);
        }

        // The unit manager and target list drop the unit before any death event fires.
        STG.self.unit_manager.RegUnitDestoryed(this);
        STG.self.unit_manager.player_bd_targets.Remove(this);

        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_DIED?.Invoke(this);

        if (sd.unit_type != UNIT_TYPE.BD)
        {
            if (fraction == Fraction.PLAYER)
            {
                STG.self.command.UnRegUnit(this);
            }
        }

        if (station_trigger != null)
        {
            Destroy(station_trigger.gameObject);
        }

        if (cmd != null)
        {
            cmd.reg_units.Remove(this);
        }

        EVENT_Die?.Invoke(this);
        cmd?.EVENT_UNIT_DIE?.Invoke(this);

        // Effects are cleared before revive or corpse spawning.
        effect_host.ClearAllEffects();

        if (unit_ai.reloader != null)
        {
            unit_ai.reloader.AttackEnd();
        }

        if (sdata != null)
        {
            sdata.bo = null;
        }
        sdata = null;

        //Relive
        if (unit_data.revive.value > 0)
        {
            // Revive delay is 18 minus 3 per revive level, never below 3: level 2 waits 12
            // seconds, level 5 or more waits 3.
            float revive_time = 18 - unit_data.revive.value * 3;
            if (revive_time < 3) revive_time = 3;
            if (sd.unit_type == UNIT_TYPE.BD)
            {
                (STG.self.BuildBD("DV_PLAYER_BD_REVIVE", bd_pos, fraction) as DV_REVIVE)
                    .SetReviveData(cmd, revive_time);
            }
            else
            {
                (STG.self.CreateUnitFromSD("DV_PLAYER_TROOP_REVIVE", transform.position, fraction) as DV_REVIVE)
                    .SetReviveData(cmd, revive_time);
            }
        }
        else if (leave_corpse)
        {
            // Corpses join corpse fractions: monster corpses get CORPSE_M, all other fractions
            // CORPSE_P.
            Fraction c_fraction = Fraction.CORPSE_P;
            if (fraction == Fraction.MONSTER) c_fraction = Fraction.CORPSE_M;

            string c_sd = "";
            // Machine races pick one of three corpse variants; stone and bug always use variant 1;
            // other races leave no corpse.
            int corpse_res = 1;
            switch (sd.unit_race)
            {
                case UNIT_RACE.PLAYER:
                case UNIT_RACE.MAC:
                    corpse_res = 3;
                    c_sd = "CORPSE_Machine";
                    break;
                case UNIT_RACE.STONE:
                    c_sd = "CORPSE_Stone";
                    break;
                case UNIT_RACE.BUG:
                    c_sd = "CORPSE_Bug";
                    break;
            }

            if (c_sd != "")
            {
                // Random.Range with int bounds excludes the upper bound, so the index runs from 1
                // to corpse_res.
                int c_index = UnityEngine.Random.Range(0, corpse_res) + 1;
                CORPSE cors = STG.self.CreateUnitFromSD(c_sd + c_index, transform.position, c_fraction) as CORPSE;
                cors.soul_sd = sd;
            }
        }

        // Death VFX come from the current model's data.
        if (play_die_effect)
        {
            if (cur_model_sd != null)
            {
                PlayDeathVFX(cur_model_sd.death_fx);
            }
        }

        // With an animation the unit becomes untargetable and is released after the animation
        // time; otherwise it is released right away.
        if (play_die_ani && ani != null)
        {
            // Untargetable during the death animation so nothing keeps attacking the corpse.
            unit_data.targetable.CreateMod(ModAction.SET, false);

            if (!use_alt_die_ani)
            {
                this.ani.PlayDieAnimation();
                StartToDie(this.ani.death_ani_time);
            }
            else
            {
                this.ani.PlayDieAnimation(true);
                StartToDie(this.ani.death_ani_alt_time);
            }
            
        }
        else
        {
            if (play_die_effect)
            {
                BasicUnitDieEffects();
            }
            this.Release();
        }

        // Losses count player deaths and every other death counts as a kill.
        if (fraction == Fraction.PLAYER)
        {
            STG.self.playdata_killed++;
        }
        else
        {
            STG.self.playdata_kill++;
        }
    }

    /// <summary>
    /// Releases after the given time, or at once for zero or negative times.
    /// </summary>
    public void StartToDie(float death_ani_time)
    {
        if (death_ani_time > 0)
        {
            if (!gameObject.activeSelf) Debug.LogError(name + " is inactive when post_Die!");
            StartCoroutine(post_Die(death_ani_time));
        }
        else
        {
            Release();
        }
    }

    /// <summary>
    /// Waits scaled time, so pausing Unity time also delays release.
    /// </summary>
    private IEnumerator post_Die(float time)
    {
        yield return new WaitForSeconds(time);
        Release();
    }

    /// <summary>
    /// Looks up a death definition, plays its sound at once and schedules its visuals; an unknown
    /// name does nothing.
    /// </summary>
    public void PlayDeathVFX(string death_item)
    {
        if (!SDBase<SD_Death>.Has(death_item, true)) return;
        var death_sd = SDBase<SD_Death>.dic[death_item];

        SingletonCMN<SFX>.self.PlayAt(death_sd.death_sfx, transform.position);

        // The coroutine runs on STG rather than this unit because Release deactivates this object,
        // which would stop its coroutines.
        STG.self.StartCoroutine(proc_PlayDeathVFX(death_sd.unitDeathEffectItems, death_sd.death_fx_time));
    }

    /// <summary>
    /// After the delay, plays the basic death effects, then spawns each pooled visual effect with
    /// its scale, position and delay; entries with no effect name or no pooled item are skipped.
    /// </summary>
    IEnumerator proc_PlayDeathVFX(List<UnitDeathEffectItem> effect_items, float delay)
    {
        yield return new WaitForSeconds(delay);
        BasicUnitDieEffects();

        foreach (var effect_item in effect_items)
        {
            if (string.IsNullOrEmpty(effect_item.veffect)) continue;

            var death_vfx = (VEffect)STG.self.pool.GetPoolItem(effect_item.veffect);
            if (death_vfx == null) continue;

            death_vfx.transform.localScale = new Vector3(effect_item.scale, effect_item.scale, 1);
            // Positions are offset from the body center or the unit origin, as each item chooses.
            Vector2 base_pos = effect_item.relative_to_center ? GetBodyCenter() : (Vector2)this.transform.position;
            death_vfx.transform.position = base_pos + effect_item.offset;

            // A zero delay plays at once; any other value is passed on to the effect.
            if (effect_item.delay == 0)
            {
                death_vfx.Play();
            }
            else
            {
                death_vfx.Play(effect_item.delay);
            }
        }
    }

    /// <summary>
    /// Shakes the screen for buildings other than the building delegate, and fades the floor image
    /// out over 1 second.
    /// </summary>
    public void BasicUnitDieEffects()
    {
        if (sd.unit_type == UNIT_TYPE.BD && sd != SDBase<SD_UNIT>.dic["BUILDING_DELEGATE"])
        {
            STG.self.ShakeScreen(transform.position, 1, 0.1f);
        }

        if (floor_img)
        {
            // Killing running tweens first keeps an earlier fade from fighting this one.
            floor_img.DOKill();
            floor_img.DOFade(0f, 1f);
        }
    }

    /// <summary>
    /// Once-per-second work: refresh grid position for mobile units, then the tile effect.
    /// </summary>
    protected virtual void OnSecond()
    {
        if (sd.unit_type != UNIT_TYPE.BD)
        {
            // Buildings keep the grid cell set in InitData; other units recompute theirs from
            // where they stand.
            bd_pos = STG.toGrid(transform.position);
        }

        UpdateTileEffect();
    }

    /// <summary>
    /// Applies the effect of the tile under bd_pos; cells not in the tile dictionary leave the
    /// current tile effect unchanged.
    /// </summary>
    public void UpdateTileEffect()
    {
        if (STG.self.map_manager.dic_tiles.ContainsKey(bd_pos))
        {
            var tile = STG.self.map_manager.dic_tiles[bd_pos];
            SD_Effect sd = null;
            // Only ground tiles apply effects; any other terrain clears the effect.
            if (tile.terrain_eva == MapDesignTileEva.GROUND)
            {
                switch (tile.effect)
                {
                    case TILE_EFFECT.NONE:
                        break;
                    case TILE_EFFECT.DOUBLE_DAM:
                        sd = SDBase<SD_Effect>.dic["TILE_DoubleDam"];
                        break;
                    case TILE_EFFECT.INFECTED:
                        // Infected tiles affect monster units only.
                        if (fraction == Fraction.MONSTER)
                        {
                            sd = SDBase<SD_Effect>.dic["TILE_Infected"];
                        }
                        break;
                    case TILE_EFFECT.FORTIFY:
                        sd = SDBase<SD_Effect>.dic["TILE_Fortify"];
                        break;
                }
            }

            // The effect is swapped only on change, so standing on the same tile does not restart
            // it.
            if (last_tile_effect_sd != sd)
            {
                last_tile_effect_sd = sd;
                if (tile_effect != null)
                {
                    effect_host.RemoveEffect(tile_effect);
                    tile_effect = null;
                }

                if (sd != null)
                {
                    tile_effect = STG.self.AddUnitEffect(sd, this);
                }
            }
        }
    }

    /// <summary>
    /// Plays the model's activation and calls cb when it ends; without a model, cb is never called.
    /// </summary>
    public void DoActivate(Action cb = null)
    {
        if (ani)
        {
            ani.DoActivate();
            StartCoroutine(proc_Activate(ani.activate_time, cb));
        }
    }

    /// <summary>
    /// Counts down in game time, checked at each frame's end; death cuts it short, and cb still
    /// runs.
    /// </summary>
    private IEnumerator proc_Activate(float act_time, Action cb = null)
    {
        activating = true;
        float act_time_left = act_time;
        while (act_time_left > 0)
        {
            if (dead) break;
            act_time_left -= STG.game_delta_time;
            yield return new WaitForEndOfFrame();
        }
        activating = false;
        cb?.Invoke();
    }

    /// <summary>
    /// Creates the selector on first use and reuses it afterwards.
    /// </summary>
    public void ShowSelector()
    {
        if (selector == null)
        {
            selector = STG.self.CreateRes("Unit_Selector", this.transform);
            selector.transform.localPosition = Vector3.zero;
        }
        else
        {
            selector.SetActive(true);
        }
        show_select = true;
    }

    /// <summary>
    /// Hides the selector without destroying it.
    /// </summary>
    public void HideSelector()
    {
        if (selector != null)
        {
            selector.SetActive(false);
        }
        show_select = false;
    }

    /// <summary>
    /// Takes the unit out of player command and places a trigger on it whose event calls UnStation;
    /// cd is passed to the trigger; a second call does nothing.
    /// </summary>
    public void SetAsStationed(float cd = 0)
    {
        if (stationed) return;

        stationed = true;

        STG.self.command.UnRegUnit(this);

        station_trigger = STG.self.CreateRes<UnitEnterTrigger>("UnitEnterTrigger", this.transform);
        station_trigger.transform.position = this.transform.position;
        // The trigger calls UnStation, which returns the unit to command.
        station_trigger.EventTrigger = UnStation;
        station_trigger.cd = cd;
    }

    /// <summary>
    /// Drops stationed state and its trigger without returning the unit to command.
    /// </summary>
    public void ClearStationed()
    {
        if (stationed == false) return;
        if (station_trigger != null) Destroy(station_trigger.gameObject);

        stationed = false;
    }

    /// <summary>
    /// Releases a stationed unit: stops it, makes its current spot the AI guard position and
    /// registers it with the command system again.
    /// </summary>
    public void UnStation()
    {
        if (!stationed) return;
        if (station_trigger != null)
        {
            Destroy(station_trigger.gameObject);
        }
        stationed = false;

        move?.Stop();

        unit_ai.guard_pos = transform.position;

        STG.self.command.RegUnit(this);

        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_UNSTATION?.Invoke(this);
    }

    /// <summary>
    /// Starts true while no_collider starts false, so the first update with a model builds the
    /// collider.
    /// </summary>
    bool last_value_no_collider = true;
    private Collider2D col;
    public bool no_collider = false;
    /// <summary>
    /// Acts only when no_collider has changed and a model exists, then enables or disables a
    /// trigger circle at the body center and tells the mover.
    /// </summary>
    private void UpdateCollider()
    {
        if (last_value_no_collider == no_collider) return;
        if (!ani) return;


        last_value_no_collider = no_collider;
        if (!last_value_no_collider)
        {
            if (col == null)
            {
                col = gameObject.AddComponent<CircleCollider2D>();
            }
            col.isTrigger = true;
            // The collider follows the model's body center, so it is placed only once a model
            // exists.
            col.offset = GetLocalBodyCenter();
            col.enabled = true;
        }
        else
        {
            if (col)
            {
                col.enabled = false;
            }
        }

        move?.SetCollider(!last_value_no_collider);
    }

    public List<Transform> wp_points = new List<Transform>();
    /// <summary>
    /// Replaces the weapon point list with the given transforms.
    /// </summary>
    public void SetWeaponPoint(Transform[] tfs)
    {
        wp_points.Clear();
        wp_points.AddRange(tfs);
    }

    /// <summary>
    /// True only when no hp, energy or shield damage is stored.
    /// </summary>
    public bool IsFullState()
    {
        if (reduced_hp > 0) return false;
        if (reduced_eng > 0) return false;
        if (reduced_shd > 0) return false;
        return true;
    }

    /// <summary>
    /// Changes side: the source is notified first, then this unit's listeners, then the weapon's
    /// target fraction is refreshed.
    /// </summary>
    public void ChangeFraction(Fraction target_fraction, STG_Unit source = null)
    {
        if (source != null)
        {
            source.TARGET_FRACTION_CHANGE?.Invoke();
        }
        // The layer change is applied later by OnGameUpdate, which compares fraction with
        // last_fraction.
        fraction = target_fraction;

        SELF_FRACTION_CHANGE?.Invoke(this);

        wp_data.UpdateTargetFraction();
    }
}
