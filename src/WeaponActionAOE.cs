/*
 * Area weapon actions that find units around a point and hand each one on through sd.Next, plus
 * two actions that act only on the single target. One selector keeps whichever group of nearby
 * units is larger, split by whether they carry a named effect. The main area action fixes its
 * center and radius in Call, then strikes once in Update after a delay. The ring and its fan
 * subclass grow a line object over time and hit each unit once as the edge reaches it. A constant
 * variant repeats the area strike at a fixed interval for a lifetime.
 */
using RTSTools;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Hits only the majority of qualifying units in range: either those that carry the named effect or
/// those that do not, whichever group is larger.
/// </summary>
public class WeaponActionAOE_EFFECT_SEL : WeaponAction
{
    /// <summary>
    /// A value of -1 means the weapon's aoe_size is used at call time.
    /// </summary>
    protected float range;
    protected string vfx;
    protected bool no_hero;
    protected string effect;
    protected bool sel_major;
    protected bool commandable;
    protected bool ignore_drone;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        range = parseObj.GetAsFloat("range", -1);
        vfx = parseObj.GetAsString("vfx", "");
        no_hero = parseObj.GetAsBool("no_hero", false);
        effect = parseObj.GetAsString("effect", "");
        sel_major = parseObj.GetAsBool("sel_major", false);
        commandable = parseObj.GetAsBool("commandable", false);
        // Drones are skipped unless the config sets ignore_drone to false.
        ignore_drone = parseObj.GetAsBool("ignore_drone", true);
    }

    /// <summary>
    /// Reused hit buffer, so one query reports at most 40 colliders and any further ones in range
    /// are dropped.
    /// </summary>
    protected Collider2D[] cols = new Collider2D[40];

    public override void Call()
    {
        base.Call();

       

        // The layer mask comes from the weapon's final target fraction, so only that side's
        // colliders are found.
        int mask = ConstData.GetLayerMask(wp_data.target_fraction_final);
        float range = this.range == -1 ? wp_data.aoe_size.value : this.range;

        for (int i = 0; i < cols.Length; i++)
        {
            cols[i] = null;
        }
        int num = Physics2D.OverlapCircleNonAlloc(tar_pos, range, cols, mask);

        List<STG_Unit> has_effect_major = new List<STG_Unit>();
        List<STG_Unit> no_effect_major = new List<STG_Unit>();
        List<STG_Unit> units;
        for (int i = 0; i < num; i++)
        {
            STG_Unit unit = cols[i].GetComponent<STG_Unit>();
            if (unit != null && IsMeet(unit))
            {
                // With no effect name set, every qualifying unit falls into the no-effect group.
                if (!string.IsNullOrEmpty(effect) && unit.effect_host.GetEffect(effect) != null)
                {
                    has_effect_major.Add(unit);
                }
                else
                {
                    no_effect_major.Add(unit);
                }
            }
        }

        // Ties go to the no-effect group because the comparison is strict. For example, 3 units
        // with the effect and 2 without hits the 3, while 2 and 2 hits the two without.
        units = has_effect_major.Count > no_effect_major.Count ? has_effect_major : no_effect_major;

        foreach (var item in units)
        {
            // Each chosen unit gets the unscaled base damage, hit at its own position.
            sd.Next(this, attacker, item, from_pos, item.transform.position, base_damage);
        }
    }

    /// <summary>
    /// Filter used by the selection. It rejects the hero when no_hero is set, non-troop units when
    /// the weapon's skill_affect_bd flag is false, units marked ignore_command when commandable is
    /// set, and units whose mover is a drone when ignore_drone is set.
    /// </summary>
    public bool IsMeet(STG_Unit u)
    {
        if (no_hero && u == STG.self.hero_unit)
        {
            return false;
        }

        if (wp_data != null)
        {
            if (!wp_data.Get<bool>("skill_affect_bd").value)
            {
                if (u.sd.unit_type != UNIT_TYPE.TROOP)
                {
                    return false;
                }
            }
        }

        if (commandable)
        {
            if (u.ignore_command)
            {
                return false;
            }
        }

        if (ignore_drone)
        {
            if ((u.move as IDrone) != null)
            {
                return false;
            }
        }

        return true;
    }
}

/// <summary>
/// Single area strike: Call fixes the center, radius and visual, and Update waits delay seconds
/// before running Trigger once and ending.
/// </summary>
public class WeaponActionAOE : WeaponAction
{
    protected float range;
    protected float delay;
    protected bool dam_fade;
    /// <summary>
    /// A value of -1 means no cap; a command's skill_target value replaces it at trigger time.
    /// </summary>
    protected float max_num;
    protected bool cast_to_self;
    protected string vfx;
    protected float vfx_delay;
    public float dam_mul;
    /// <summary>
    /// Chance to keep each candidate after the first; a value of 0 or less keeps them all.
    /// </summary>
    public float random;
    public bool no_hero;
    /// <summary>
    /// Used only when it is not Fraction.NONE; it then replaces the weapon's target fraction.
    /// </summary>
    public Fraction target_fraction_override;
    public UNIT_TYPE target_type_override;

    public bool self_aoe;
    public bool no_core_unit;
    public int num_per_skill_level;
    public bool no_stop;
    public bool use_sort;
    public bool find_best; //only work with max_num
    public bool sort_reverse;
    public bool ignore_targetable;
    public bool keep_tar_pos;

    public string sort_obj; //use for sort

    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        use_update = true;
        range = parseObj.GetAsFloat("range", -1);
        delay = parseObj.GetAsFloat("delay", 0);
        dam_fade = parseObj.GetAsBool("dam_fade", true);
        max_num = parseObj.GetAsFloat("max_num", -1);
        find_best = parseObj.GetAsBool("find_best", false);
        random = parseObj.GetAsFloat("random", 0);
        cast_to_self = parseObj.GetAsBool("cast_to_self", true);
        vfx = parseObj.GetAsString("vfx", "");
        vfx_delay = parseObj.GetAsFloat("vfx_delay", 0);
        dam_mul = parseObj.GetAsFloat("dam_mul", 1);
        no_hero = parseObj.GetAsBool("no_hero", false);


        var target_fraction = parseObj.GetAsString("target_fraction", "");
        target_fraction_override = ConstData.ParseFraction(target_fraction);
        target_type_override = parseObj.GetAsEnum("target_type", UNIT_TYPE.ALL);

        self_aoe = parseObj.GetAsBool("self", false);
        no_core_unit = parseObj.GetAsBool("no_core_unit", false);
        num_per_skill_level = parseObj.GetAsInt("num_per_skill_level", 0);
        no_stop = parseObj.GetAsBool("no_stop", false);
        use_sort = parseObj.GetAsBool("use_sort", false);
        sort_reverse = parseObj.GetAsBool("reverse", false);
        sort_obj = parseObj.GetAsString("sort_obj", "");
        ignore_targetable = parseObj.GetAsBool("ignore_targetable", false);
        keep_tar_pos = parseObj.GetAsBool("keep_tar_pos", false);
    }
    /// <summary>
    /// Shared 40-slot overlap buffer, so at most 40 colliders are considered per strike.
    /// </summary>
    protected Collider2D[] cols = new Collider2D[40];
    /// <summary>
    /// Seconds since Call. Update compares it with delay, and the constant variant reuses it as its
    /// tick clock.
    /// </summary>
    protected float timer = 0;

    public override void Call()
    {
        timer = 0;

      
        // A target's position, if there is a target, sets the center; self_aoe then overrides it
        // with the attacker's position.
        if (target != null)
        {
            tar_pos = target.transform.position;
        }

        if (self_aoe)
        {
            tar_pos = attacker.transform.position;
        }

        // A range of -1 or 0 is replaced in the field itself by the weapon's aoe_size, so Trigger
        // later reads the resolved value.
        if (range == -1 || range == 0)
        {
            if (wp_data != null)
            {
                range = wp_data.aoe_size.value;
            }
        }

        // The visual is sized to the resolved range and can start after vfx_delay.
        if (vfx != null && vfx != "")
        {
            VEffect.CreateAtPos(vfx, tar_pos, range, true, vfx_delay);
        }
    }

    /// <summary>
    /// Candidate list reused across strikes and cleared at the start of each Trigger.
    /// </summary>
    List<STG_Unit> temp_list = new List<STG_Unit>();
    public override void Update()
    {
        base.Update();
        timer += STG.game_delta_time;
        // With delay 0 the strike lands on the first Update. With delay 0.5 it lands on the first
        // frame where summed game time reaches 0.5, and the action then ends.
        if (timer >= delay)
        {
            Trigger();
            End();
        }
    }
    /// <summary>
    /// Collects qualifying units in range, then may thin, reorder and cap them. Each remaining unit
    /// goes to sd.Next with damage scaled by distance and a random spread.
    /// </summary>
    public void Trigger()
    {
        // Positions are read again here, so the strike follows a target that moved during the
        // delay.
        if (target != null)
        {
            tar_pos = target.transform.position;
        }

        if (attacker != null && self_aoe)
        {
            tar_pos = attacker.transform.position;
        }

        float range = this.range;

        if (range == -1)
        {
            if (wp_data != null)
                range = wp_data.aoe_size.value;
        }

        float max_num = this.max_num;

        // A command's skill_target value overrides max_num, truncated to a whole number.
        if (wp_data != null && wp_data.cmd != null)
        {
            if (wp_data.cmd.HasValue("skill_target"))
            {
                max_num = (int)wp_data.cmd.Get<float>("skill_target").value;
            }
        }
        //FIND Targets
        Fraction f = Fraction.PLAYER;
        // Without an attacker, the player fraction is assumed when the target side is derived.
        if (attacker != null)
        {
            f = attacker.fraction;
        }

        Fraction select_fraction;
        if (wp_data != null)
        {
            select_fraction = wp_data.target_fraction_final;
        }
        else
        {
            select_fraction = ConstData.GetTargetFraction(f, sd.target);
        }

        // An explicit override is resolved against the attacker's fraction and wins over the
        // weapon's setting.
        if (target_fraction_override != Fraction.NONE)
        {
            select_fraction = ConstData.GetTargetFraction(f, target_fraction_override);
        }

        int mask = ConstData.GetLayerMask(select_fraction);


        for (int i = 0; i < cols.Length; i++)
        {
            cols[i] = null;
        }
        int num = Physics2D.OverlapCircleNonAlloc(tar_pos, range, cols, mask);

       

        temp_list.Clear();

        for (int i = 0; i < num; i++)
        {
            if (cols[i] != null)
            {
                STG_Unit temp = cols[i].GetComponent<STG_Unit>();
                if (temp != null)
                {
                    // An explicit unit type filter replaces the troop-only rule; the default ALL
                    // is no filter, so that rule applies.
                    if (target_type_override != UNIT_TYPE.ALL)
                    {
                        if (temp.sd.unit_type != target_type_override)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (wp_data != null)
                        {
                            if (!wp_data.Get<bool>("skill_affect_bd").value)
                            {
                                if (temp.sd.unit_type != UNIT_TYPE.TROOP)
                                {
                                    continue;
                                }
                            }
                        }
                    }

                    // Core units, the attacker itself, untargetable units and the hero can each be
                    // excluded by their own flag.
                    if (no_core_unit && temp.is_core_unit)
                    {
                        continue;
                    }
                    if (!cast_to_self)
                    {
                        if (temp == attacker)
                        {
                            continue;
                        }
                    }
                    if (!ignore_targetable)
                    {
                        if (!temp.targetable)
                        {
                            continue;
                        }
                    }
                    if (no_hero)
                    {
                        if (STG.self.hero_unit == temp)
                        {
                            continue;
                        }
                    }
                    // The first candidate is always kept. With random 0.3, each later candidate is
                    // kept about 30% of the time, so the hit count varies per strike.
                    if (temp_list.Count == 0 || random <= 0 || UnityEngine.Random.value <= random)
                        temp_list.Add(cols[i].GetComponent<STG_Unit>());
                }
            }
        }

        // Nearest-first pass. It runs only when a cap is set, the cap is below the candidate
        // count, and find_best is on. A partial selection sort moves the closest remaining unit,
        // by squared 2D distance from the center, into slot i. For example, max_num 2 with five
        // candidates puts the two nearest in slots 0 and 1 and leaves the rest unordered.
        if (max_num != -1 && max_num < temp_list.Count && find_best)
        {
            for (int i = 0; i < max_num; i++)
            {
                STG_Unit min_item = null;
                float min_dis = float.MaxValue;
                int min_index = -1;
                for (int j = i; j < temp_list.Count; j++)
                {
                    var temp_item = temp_list[j];
                    var dis = ((Vector2)(temp_item.transform.position - tar_pos)).sqrMagnitude;
                    if (dis < min_dis)
                    {
                        min_item = temp_item;
                        min_index = j;
                        min_dis = dis;
                    }
                }

                // Swapping rather than removing keeps every candidate in the list.
                var tg = temp_list[i];
                temp_list[i] = min_item;
                temp_list[min_index] = tg;
            }
        }

        // The squared range normalizes squared distances, so no square root is needed.
        float square_range = range * range;
        int final_trigger_num = 0;

        // Sorting runs after the nearest-first pass, so when both are set the sort order decides
        // which units the cap keeps.
        if (use_sort)
        {
            if (!string.IsNullOrEmpty(sort_obj))
            {
                // Sorts ascending by the float property named in sort_obj; reverse makes the order
                // descending.
                temp_list.Sort((left, right) =>
                {
                    int res = 0;

                    var left_value = RTSTools.Library.GetProperty<float>(left, sort_obj);
                    var right_value = RTSTools.Library.GetProperty<float>(right, sort_obj);

                    if (left_value == right_value)
                    {
                        res = 0;
                    }
                    else if (left_value > right_value)
                    {
                        res = 1;
                    }
                    else
                    {
                        res = -1;
                    }

                    if (sort_reverse)
                    {
                        return -res;
                    }

                    return res;
                });
            }
        }

        for (int i = 0; i < temp_list.Count; i++)
        {
            STG_Unit unit = temp_list[i];
            float cost = 1;
            // Falloff uses the squared distance ratio t = d²/r², with cost = clamp01(1.5 - t)·0.5
            // + 0.5. Units with t ≤ 0.5 (within about 0.71 of the range) take full damage. At the
            // edge, t = 1 gives 0.75. A body center far enough past the edge bottoms out at 0.5.
            if (dam_fade)
            {
                float sqdis = (unit.GetBodyCenter() - (Vector2)tar_pos).sqrMagnitude;
                sqdis /= square_range;
                sqdis -= 0.5f;

                cost = Mathf.Clamp01(1 - sqdis) * 0.5f + 0.5f;
            }

            float damage = cost * dam_mul;
            // Each hit also varies between 80% and 120%. For example, cost 0.75 and dam_mul 2
            // gives 1.2 to 1.8 times base_damage.
            damage *= UnityEngine.Random.Range(0.8f, 1.2f);
            // keep_tar_pos reports the hit at the area center instead of each unit's body center.
            Vector3 hit_pos = tar_pos;
            if (!keep_tar_pos)
                hit_pos = unit.GetBodyCenter();

            sd.Next(this, attacker, unit, from_pos, hit_pos, base_damage * damage);
            final_trigger_num++;
            // The cap counts hits made, so the first max_num entries of the final order are the
            // ones struck.
            if (max_num != -1)
            {
                if (final_trigger_num >= max_num)
                    break;
            }
        }

        // With no_stop, a strike that hits nothing still passes on once, with a null target at the
        // center, so the chain continues.
        if (final_trigger_num == 0)
        {
            if (no_stop)
            {
                sd.Next(this, attacker, null, from_pos, tar_pos, base_damage);
            }
        }
    }
}

/// <summary>
/// Expanding ring. Call spawns a pooled line at from_pos with scale zero. Update grows it to radius
/// over max_time while fading it, and every tenth of a second Trigger hits units the edge has newly
/// reached.
/// </summary>
public class WeaponActionRING : WeaponAction
{
    /// <summary>
    /// The pool key comes from the object's own value, not from a named field.
    /// </summary>
    protected string path;
    protected float radius;
    protected bool cast_to_self;
    protected string vfx;
    protected float vfx_delay;
    protected float max_time;
    protected bool damage_change;
    /// <summary>
    /// Damage multiplier at the full radius when damage_change is on; a value of 1 keeps damage
    /// flat.
    /// </summary>
    protected float edge_damage_mul;

    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        use_update = true;
        path = parseObj.ObjValueAsString();
        radius = parseObj.GetAsFloat("radius", 0);
        max_time = parseObj.GetAsFloat("max_time", 0);
        cast_to_self = parseObj.GetAsBool("cast_to_self", true);
        vfx = parseObj.GetAsString("vfx", "");
        vfx_delay = parseObj.GetAsFloat("vfx_delay", 0);
        damage_change = parseObj.GetAsBool("damage_change", false);
        edge_damage_mul = parseObj.GetAsFloat("edge_damage_mul", 1);

    }

    /// <summary>
    /// timer_whole drives growth and fade, timer_tigger spaces the hit checks, and last_radius
    /// holds the radius at the previous check.
    /// </summary>
    protected float timer_whole = 0;
    protected float timer_tigger = 0;
    protected float last_radius = 0;
    protected float cur_radius = 0;
    public BattleRing ring_object;
    public override void Call()
    {
        timer_whole = 0;
        if (radius <= 0)
        {
            radius = wp_data.attack_range.value;
        }

        // The pooled object must be a Line_RES, or the cast throws.
        var obj = (Line_RES)STG.self.pool.GetPoolItem(path);

        // The added BattleRing lives on the pooled object, and Update destroys that whole object
        // when the ring ends.
        ring_object = obj.gameObject.AddComponent<BattleRing>();
        ring_object.res = obj;

        ring_object.GenPathRing(1f, 48);

        ring_object.transform.position = from_pos;
        ring_object.transform.localScale = Vector3.one * 0;
    }




    /// <summary>
    /// Units this action has already hit, so each unit is damaged at most once per ring.
    /// </summary>
    protected Dictionary<STG_Unit, bool> touched_targets = new Dictionary<STG_Unit, bool>();
    public override void Update()
    {
        base.Update();
        timer_whole += STG.game_delta_time;
        timer_tigger += STG.game_delta_time;
        // Growth is linear: with radius 6 and max_time 1.5, the radius is 2 after 0.5 s. The fade
        // value falls from 1 to 0 over the same span.
        cur_radius = Mathf.Lerp(0, radius, timer_whole / max_time);
        ring_object.transform.localScale = Vector3.one * cur_radius;
        ring_object.SetFade(1 - (timer_whole / max_time));
        // A hit check runs once more than 0.1 s has built up, at most once per frame. last_radius
        // is updated after Trigger, so the next check covers the band just grown.
        if (timer_tigger > 0.1f)
        {
            timer_tigger = 0;
            Trigger();
            last_radius = cur_radius;
        }

        // At max_time the action ends and the ring's game object is destroyed.
        if (timer_whole >= max_time)
        {
            End();
            UnityEngine.GameObject.Destroy(ring_object.gameObject);
        }
    }

    /// <summary>
    /// Hits units inside cur_radius whose position is at least last_radius from the center, which
    /// is the band the edge crossed since the previous check.
    /// </summary>
    public virtual void Trigger()
    {
        Fraction f = Fraction.PLAYER;
        if (attacker != null)
        {
            f = attacker.fraction;
        }

        // When there is weapon data, its final target fraction replaces the one derived from the
        // attacker and sd.target.
        Fraction target_fraction = ConstData.GetTargetFraction(f, sd.target);
        if (wp_data != null)
        {
            target_fraction = wp_data.target_fraction_final;
        }

        int mask = ConstData.GetLayerMask(target_fraction);

        var cols = Physics2D.OverlapCircleAll(from_pos, cur_radius, mask);

        foreach (var item in cols)
        {
            var target = item.GetComponent<STG_Unit>();


            if (target == null) continue;

            if (!target.targetable) continue;

            if (touched_targets.ContainsKey(target))
                continue;

            if (target == attacker && !cast_to_self)
                continue;

            // Distance uses the unit's transform position, while the overlap test uses its
            // collider. A unit whose collider reaches the circle but whose position lies inside
            // last_radius is therefore skipped in this check.
            var sub_dis = (target.transform.position - from_pos).magnitude;
            if (sub_dis >= last_radius)
            {
                float cur_damage = base_damage;
                if (damage_change)
                {
                    // Damage scales linearly from 1 at the center to edge_damage_mul at the full
                    // radius. For example, edge_damage_mul 0.5 at half radius gives 0.75, before
                    // the 80–120% spread.
                    cur_damage = cur_damage * Mathf.Lerp(1, edge_damage_mul, sub_dis / radius) * UnityEngine.Random.Range(0.8f, 1.2f);
                }
                touched_targets.Add(target, true);
                // The hit position is reported as the ring's center.
                sd.Next(this, attacker, target, from_pos, from_pos, cur_damage);
            }
        }
    }
}

/// <summary>
/// Ring that grows as an arc of angle degrees centered on the aim direction and hits only units
/// inside that sector.
/// </summary>
public class WeaponActionFAN : WeaponActionRING
{
    protected float angle;
    protected float start_angle;

    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        // The default of 360 is a full circle.
        angle = parseObj.GetAsFloat("angle", 360);
    }
    public override void Call()
    {

        timer_whole = 0;
        // A radius of 0 or less takes the attack range, as in the ring.
        if (radius <= 0)
        {
            radius = wp_data.attack_range.value;
        }
        var obj = (Line_RES)STG.self.pool.GetPoolItem(path);
        // The line is left open so the arc's two ends are not joined.
        obj.lr.loop = false;
        ring_object = obj.gameObject.AddComponent<BattleRing>();
        ring_object.res = obj;


        // Aim angle in degrees, signed around the z axis and measured from world up to the target
        // direction. It stays fixed for the whole sweep.
        start_angle = Vector3.SignedAngle(Vector3.up, tar_pos - from_pos, Vector3.forward);

        // The segment count scales with the arc: 90° gives 12 of the full circle's 48.
        ring_object.GenPathRing(start_angle, 1, angle, (int)(48 * angle / 360));

        ring_object.transform.position = from_pos;
        ring_object.transform.localScale = Vector3.one * 0;
    }
    public override void Trigger()
    {
        Fraction f = Fraction.PLAYER;
        if (attacker != null)
        {
            f = attacker.fraction;
        }

        Fraction target_fraction = ConstData.GetTargetFraction(f, sd.target);
        if (wp_data != null)
        {
            target_fraction = wp_data.target_fraction_final;
        }

        int mask = ConstData.GetLayerMask(target_fraction);

        var cols = Physics2D.OverlapCircleAll(from_pos, cur_radius, mask);

        // Draws the full sector outline for debugging.
        GizmosTools.DebugDrawSector2D(from_pos, start_angle, radius, angle);

        for (int i = 0; i < cols.Length; i++)
        {
            var target = cols[i].GetComponent<STG_Unit>();
            if (target == null) continue;

            if (touched_targets.ContainsKey(target))
                continue;

            if (target == attacker && !cast_to_self)
                continue;

            var ang = Mathf.DeltaAngle(start_angle, Vector3.SignedAngle(Vector3.up, target.transform.position - from_pos, Vector3.forward));
            // The angle from the aim direction wraps around, so a sector may cross ±180°.
            if (ang > angle / 2) continue;
            if (ang < -angle / 2) continue;

            // Only units within 2 units inside the current edge are hit; cur_radius 5 hits those
            // at distance 3 to 5. Unlike the ring, this check does not use last_radius and applies
            // no edge multiplier.
            if ((target.transform.position - from_pos).magnitude >= cur_radius - 2)
            {
                float cur_damage = base_damage * UnityEngine.Random.Range(0.8f, 1.2f);
                touched_targets.Add(target, true);
                sd.Next(this, attacker, target, from_pos, from_pos, cur_damage);
            }
        }
    }
}

/// <summary>
/// Kills a living target outright through Die(true); a missing or dead target does nothing.
/// </summary>
public class WeaponActionKILL : WeaponAction
{
    public override void Call()
    {
        if (target != null && target.dead == false)
        {
            target.Die(true);
        }
    }
}

/// <summary>
/// Removes a living target that is not a core unit, not important and not the hero, and shows a
/// floating sale value.
/// </summary>
public class WeaponActionSELL : WeaponAction
{
    string VFX;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        VFX = parseObj.GetAsString("vfx", "");
    }

    public override void Call()
    {
        if (target != null && target.dead == false)
        {
            if (target.is_core_unit)
                return;

            if (target.important)
                return;

            if (target==STG.self.hero_unit)
                return;

            if (target.cmd != null)
            {
                // sell_rate is a percentage: a rate of 50 with a final metal price of 200 shows
                // 100.
                float rate = wp_data.cmd.Get<float>("sell_rate").value * 0.01f;
                FloatText.CreateFloatText(ConstData.ToStrColor(target.cmd.GetFinalPrice_Metal() * rate), target.transform.position, 0.8f);
            }
            target.Die(true);

            VEffect.CreateAtPos(VFX , target.transform.position);
        }
    }
}

/// <summary>
/// Lingering area. Instead of one delayed strike, Trigger repeats every INTERVAL seconds until
/// LIFE_TIME passes, and hits are always reported at the zone center.
/// </summary>
public class WeaponActionConstantAOE : WeaponActionAOE
{
    private float INTERVAL;
    protected float LIFE_TIME;
    string start_vfx;
    float start_vfx_delay;
    float timer_life;
    VEffect vfx_start;

    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        // Hits report the zone center rather than each unit's body.
        keep_tar_pos = true;
        start_vfx = parseObj.GetAsString("start_vfx", "");
        start_vfx_delay = parseObj.GetAsFloat("start_vfx_delay", 0);
        // Defaults are a 5 s life and a tick every 0.2 s.
        LIFE_TIME = parseObj.GetAsFloat("life", 5);
        INTERVAL = parseObj.GetAsFloat("interval", 0.20f);
    }

    public override void Call()
    {
        // The command's skill level adds seconds to the stored lifetime.
        if (wp_data != null && wp_data.cmd != null)
            LIFE_TIME += wp_data.cmd.skill_level.value;

        // Unlike the base Call, a dead target does not move the center.
        if (target != null && !target.dead)
        {
            tar_pos = target.transform.position;
        }

        if (self_aoe && attacker != null)
        {
            tar_pos = attacker.transform.position;
        }

        if (range == -1 && wp_data != null)
        {
            range = wp_data.aoe_size.value;
        }

        if (start_vfx != null && start_vfx != "")
        {
            vfx_start = VEffect.CreateAtPos(start_vfx, tar_pos, range, true, start_vfx_delay);
        }

        timer = 0;
        timer_life = 0;
    }

    /// <summary>
    /// This fully replaces the base Update, so the base delay is never used. Subtracting INTERVAL
    /// keeps leftover time, but at most one tick fires per frame. With the defaults, roughly 25
    /// ticks land over 5 s.
    /// </summary>
    public override void Update()
    {
        timer += STG.game_delta_time;
        timer_life += STG.game_delta_time;
        if (timer > INTERVAL)
        {
            timer -= INTERVAL;
            Trigger();
        }

        if (timer_life > LIFE_TIME)
        {
            End();
        }
    }

    /// <summary>
    /// Also ends the start visual created in Call.
    /// </summary>
    public override void End()
    {
        base.End();
        if (vfx_start != null)
            vfx_start.End();
    }
}
