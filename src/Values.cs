/*
 * Values that are recomputed from a base value plus a list of modifiers. A SuperValue<T> holds its
 * default and its mods; adding, removing or changing a mod marks it dirty. The next read of value
 * runs the calculator chosen for T, which rewrites current_value, raises EventValueChanged and
 * clears dirty. Floats use FloatCalc; every other type uses GenericCalc, which honours only SET
 * mods. SuperObject keeps named values, and SVUtils turns text into values and mods for it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// FloatCalc and GenericCalc act only on ADD, MUL and SET; mods with any other action are ignored
/// by them.
/// </summary>
public enum ModAction
{
    ADD,
    MUL,
    SET,
    EXP_LINEAR,
    EXP_POW,
    NONE,
}

public abstract class SuperMod
{
    /// <summary>
    /// The value this mod is attached to, set by AddMod; SetValue needs it, so a mod must be added
    /// before SetValue is called.
    /// </summary>
    public SuperValue cv;
    public ModAction mod_action;
    public bool active = true;
}

public class SuperMod<T> : SuperMod
{
    public T mod_value;
    public SuperMod() { }
    public SuperMod(T value_)
    {
        mod_value = value_;
    }

    public void SetValue(T value_)
    {
        mod_value = value_;
        cv.dirty = true;
    }
}

public abstract class SuperValue
{
    public bool dirty;
    /// <summary>
    /// Shared calculators keyed by data type. One FloatCalc instance serves every float value,
    /// which works because Calc keeps no state of its own.
    /// </summary>
    public static Dictionary<System.Type, object> dic_logic = new Dictionary<System.Type, object>()
    {
        { typeof(float), new FloatCalc() },
    };

    public virtual System.Type GetDataType() { return typeof(SuperValue); }
    public virtual void AddMod(SuperMod mod) { }
    public virtual void RemoveMod(SuperMod mod) { }
    public virtual void ClearMods() { }
    public virtual SuperValue CreateCompressedDulplicate(){ return null; }
    public virtual void CopyAsCompressed(SuperValue other) { }
    public virtual string GetFormatString(string format) { return format; }
}

public class SuperValue<T> : SuperValue
{
    /// <summary>
    /// Raised with the old and new value on every recalculation, even when the result is unchanged.
    /// </summary>
    public System.Action<T, T> EventValueChanged;
    public T default_value;
    public T current_value;
    public bool use_min;
    public T min_value;
    public bool use_max;
    public T max_value;
    public List<SuperMod<T>> mods = new List<SuperMod<T>>();
    public GenericCalc<T> logic;

    public SuperValue()
    {
        default_value = default(T);
        current_value = default_value;
        dirty = false;
        GetLogic();
    }

    public SuperValue(T value_)
    {
        default_value = value_;
        current_value = default_value;
        dirty = false;
        GetLogic();
    }

    /// <summary>
    /// Bounds are applied only by FloatCalc, before SET mods. SetMin and SetMax return this so that
    /// calls can be chained.
    /// </summary>
    public SuperValue<T> SetMin(T value_min_)
    {
        use_min = true;
        min_value = value_min_;
        return this;
    }

    public SuperValue<T> SetMax(T value_max_)
    {
        use_max = true;
        max_value = value_max_;
        return this;
    }

    /// <summary>
    /// Snapshots the current computed value as the default of a new value with no mods, bounds or
    /// listeners.
    /// </summary>
    public override SuperValue CreateCompressedDulplicate()
    {
        return new SuperValue<T>()
        {
            default_value = this.value,
            current_value = this.value,
            dirty = false
        };
    }

    /// <summary>
    /// Takes other's computed value as both default and current; other must be a
    /// SuperValue&lt;T&gt;, or the cast throws. Mods already on this value stay in its list, but
    /// because dirty is cleared, the copied number is returned until something marks it dirty
    /// again.
    /// </summary>
    public override void CopyAsCompressed(SuperValue other)
    {
        var ov = (SuperValue<T>)other;
        default_value = ov.value;
        current_value = ov.value;
        dirty = false;
    }

    public void SetDefaultValue(T v)
    {
        default_value = v;
        dirty = true;
    }

    public override System.Type GetDataType()
    {
        return typeof(T);
    }

    public override void AddMod(SuperMod mod)
    {
        // A mismatched mod is logged and not added.
        if(!(mod is SuperMod<T>))
        {
            UnityEngine.Debug.LogErrorFormat("Can not add mod{0} to {1}", typeof(SuperMod), typeof(T));
            return;
        }
        mods.Add((SuperMod<T>)mod);
        mod.cv = this;
        dirty = true;
    }

    public override void RemoveMod(SuperMod mod)
    {
        mods.Remove((SuperMod<T>)mod);
        dirty = true;
    }

    public override void ClearMods()
    {
        base.ClearMods();
        mods.Clear();
        dirty = true;
    }

    /// <summary>
    /// Builds a mod and attaches it to this value. When a list is given, it also records the mod in
    /// mods_ so the caller can track it.
    /// </summary>
    public SuperMod<T> CreateMod(ModAction action, T value, List<SuperMod> mods_ = null)
    {
        var mod = new SuperMod<T>();
        mod.mod_action = action;
        mod.mod_value = value;
        AddMod(mod);
        mods_?.Add(mod);
        return mod;
    }

    /// <summary>
    /// Reading value can run the calculator and fire EventValueChanged when the value is dirty.
    /// </summary>
    public T value
    {
        get
        {
            if (dirty)
            {
                logic.Calc(this);
            }
            return current_value;
        }
    }

    public override string GetFormatString(string format)
    {
        return string.Format(format, value);
    }
    /// <summary>
    /// Picks the registered calculator for T, falling back to a new GenericCalc for types not in
    /// dic_logic.
    /// </summary>
    void GetLogic()
    {
        if(dic_logic.ContainsKey(typeof(T)))
        {
            logic = dic_logic[typeof(T)] as GenericCalc<T>;
        }
        else
        {
            logic = new GenericCalc<T>();
        }
    }
}

/// <summary>
/// Named values keyed by string. Lookups give null for missing keys, and Create, Acquire and Add
/// never replace an existing entry.
/// </summary>
public class SuperObject
{
    public Dictionary<string, SuperValue> dic_values = new Dictionary<string, SuperValue>();

    public SuperValue this[string key] { get => Get(key); }

    public SuperValue Get(string key)
    {
        if (!dic_values.ContainsKey(key))
        {
            return null;
        }
        return dic_values[key];
    }

    public bool HasValue(string key)
    {
        return dic_values.ContainsKey(key);
    }

    /// <summary>
    /// Also returns null when the stored value has a different element type.
    /// </summary>
    public SuperValue<T> Get<T>(string key)
    {
        if (!dic_values.ContainsKey(key))
        {
            return null;
        }
        return dic_values[key] as SuperValue<T>;
    }

    public SuperValue<T> Acquire<T>(string key)
    {
        if (!dic_values.ContainsKey(key))
        {
            dic_values.Add(key, new SuperValue<T>());
        }
        return dic_values[key] as SuperValue<T>;
    }

    public void Create<T>(string key)
    {
        if (!dic_values.ContainsKey(key))
        {
            dic_values.Add(key, new SuperValue<T>());
        }
    }

    /// <summary>
    /// When the key exists, the old value is returned and default_value is ignored.
    /// </summary>
    public SuperValue<T> Create<T>(string key, T default_value)
    {
        if (!dic_values.ContainsKey(key))
        {
            dic_values.Add(key, new SuperValue<T>(default_value));
        }
        return (SuperValue<T>)dic_values[key];
    }

    public void Add(string key, SuperValue sv)
    {
        if (!dic_values.ContainsKey(key))
        {
            dic_values.Add(key, sv);
        }
    }

    /// <summary>
    /// Applies one modifier described by po to the value named by its p entry. Returns the attached
    /// mod, or null when the target is missing, no action is given, or the mod's type does not
    /// match.
    /// </summary>
    public SuperMod AppleValueWithPO(ParsableObject po)
    {
        var key = po.GetAsString("p", "");
        var sv = Get(key);
        if(sv == null)
        {
            return null;
        }

        bool has = true;
        ModAction action = ModAction.SET;
        string str_val = "";
        // Only one action is read, checked in the order add, mul, set; for example, a po with both
        // add '5' and set '1' becomes an ADD of 5.
        if(po.Has("add"))
        {
            action = ModAction.ADD;
            str_val = po.GetAsString("add", "");
        }
        else if (po.Has("mul"))
        {
            action = ModAction.MUL;
            str_val = po.GetAsString("mul", "");
        }
        else if (po.Has("set"))
        {
            action = ModAction.SET;
            str_val = po.GetAsString("set", "");
        }
        else
        {
            has = false;
        }
        if(has)
        {
            // The mod type comes from the text; a float mod on a string value is refused by AddMod
            // and gives null.
            SuperMod mod = SVUtils.GeneralStringToMod(str_val);
            mod.mod_action = action;
            sv.AddMod(mod);
            return mod.cv != null ? mod : null;
        }
        else
        {
            return null;
        }
    }
}

/// <summary>
/// Default calculation: starts from default_value and lets the last active SET mod win; mods with
/// other actions are ignored.
/// </summary>
public class GenericCalc<T>
{
    public virtual void Calc(SuperValue<T> sv)
    {
        var last_value = sv.current_value;
        sv.current_value = sv.default_value;
        foreach (var m in sv.mods)
        {
            if (m.active && m.mod_action == ModAction.SET)
            {
                sv.current_value = m.mod_value;
            }
        }
        if (sv.EventValueChanged != null)
        {
            sv.EventValueChanged.Invoke(last_value, sv.current_value);
        }
        sv.dirty = false;
    }
}

/// <summary>
/// Float calculation order: sum active ADDs onto the default, apply each active MUL as a factor of
/// 1 + value, clamp to min/max, then let the last active SET override without clamping. Example:
/// default 10, ADD 5 and MUL 0.2 give 15 × 1.2 = 18; with max 16 this becomes 16; an active SET 3
/// would then give 3.
/// </summary>
public class FloatCalc : GenericCalc<float>
{
    public override void Calc(SuperValue<float> sv)
    {
        var last_value = sv.current_value;
        sv.current_value = sv.default_value;
        foreach (var m in sv.mods)
        {
            if (m.active && m.mod_action == ModAction.ADD)
            {
                sv.current_value += m.mod_value;
            }
        }
        foreach (var m in sv.mods)
        {
            if (m.active && m.mod_action == ModAction.MUL)
            {
                // Multiple MULs compound: 0.2 and 0.5 give a factor of 1.2 × 1.5 = 1.8, not 1.7.
                sv.current_value *= 1 + m.mod_value;
            }
        }
        if(sv.use_min&&sv.current_value<sv.min_value)
        {
            sv.current_value = sv.min_value;
        }
        if(sv.use_max&&sv.current_value>sv.max_value)
        {
            sv.current_value = sv.max_value;
        }
        foreach (var m in sv.mods)
        {
            if (m.active && m.mod_action == ModAction.SET)
            {
                sv.current_value = m.mod_value;
            }
        }
        if (sv.EventValueChanged != null)
        {
            sv.EventValueChanged.Invoke(last_value, sv.current_value);
        }
        sv.dirty = false;
    }
}

public class SVUtils
{
    public static SuperValue GeneralStringToSV(string str)
    {
        // Numeric text becomes a float value, parsed with the invariant culture so that '1,000.5'
        // reads as 1000.5; any other text stays a string.
        if(float.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out float f))
        {
            return new SuperValue<float>(f);
        }
        else
        {
            return new SuperValue<string>(str);
        }
    }

    public static SuperMod GeneralStringToMod(string str)
    {
        // Only the exact upper-case TRUE and FALSE become bool mods; 'true' falls through and
        // becomes a string mod, since it is not a number.
        if (str=="TRUE")
        {
            return new SuperMod<bool>(true);
        }
        else if (str == "FALSE")
        {
            return new SuperMod<bool>(false);
        }
        else if (float.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out float f))
        {
            return new SuperMod<float>(f);
        }
        else
        {
            return new SuperMod<string>(str);
        }
    }

    /// <summary>
    /// Accepts only an exactly matching defined member name; numeric text such as '0' is rejected.
    /// On false, value is left untouched.
    /// </summary>
    public bool TryParseEnum<TEnum>(string str,ref TEnum value)
    {
        if(!Enum.IsDefined(typeof(TEnum), str))
        {
            return false;
        }
        value = (TEnum)Enum.Parse(typeof(TEnum), str);
        return true;
    }
}
