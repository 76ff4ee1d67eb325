/*
 * Parses a compact descriptor string of the form name(value@key=value@flag) into a name, an
 * optional leading value and a key/value dictionary, then offers typed lookups over the result.
 * Parse fills the fields; the GetAs methods read dic_values and fall back to a default. The
 * variants ending in 2 try a second key when the first is absent, and the ObjValue methods read
 * the leading value. Strings starting with '/' are ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq.Expressions;

public class ParsableObject
{
    public string name;
    /// <summary>
    /// The leading argument segment that has no '='; it stays null when there is no argument list.
    /// </summary>
    public string object_value = null;
    /// <summary>
    /// Keyed arguments; a bare flag after the first segment maps to "TRUE".
    /// </summary>
    public Dictionary<string, string> dic_values = new Dictionary<string, string>();

    public void Parse(string longstr)
    {
        if (longstr.Length <= 0)
            return;

        if (longstr[0] == '/')
            return;

        string tstr = longstr;
        // Example: "Hit(5@dmg=3@crit)" gives name Hit and tstr "5@dmg=3@crit)", then object_value
        // 5, dmg=3 and crit=TRUE.
        int bracket_ind = longstr.IndexOf('(');
        // Only a '(' after at least one character opens the argument list. Without one, text
        // containing '@' is parsed whole as arguments with name left null, and any other text
        // becomes the name.
        if (bracket_ind > 0)
        {
            name = longstr.Substring(0, bracket_ind);
            tstr = longstr.Substring(bracket_ind + 1);
        }
        else
        {
            int at_ind = longstr.IndexOf('@');
            if (at_ind != -1)
            {
                tstr = longstr;
            }
            else
            {
                name = tstr;
                return;
            }
        }

        int bracket_close_ind = tstr.IndexOf(')');
        // Anything after the first ')' is discarded.
        if (bracket_close_ind != -1)
            tstr = tstr.Substring(0, bracket_close_ind);

        string[] tstrs = tstr.Split('@');
        for (int i = 0; i < tstrs.Length; i++)
        {
            // A segment with more than one '=' is not a pair; e.g. "a=b=c" after the first segment
            // becomes a flag key.
            string[] kv = tstrs[i].Split(new char[] { '=' });
            if (kv.Length == 2)
            {
                // Add throws when the same key appears twice.
                dic_values.Add(kv[0], kv[1]);
            }
            else
            {
                // A first segment without '=' is the leading value; later segments without '=' are
                // flags.
                if (i == 0)
                {
                    object_value = tstrs[i];
                }
                else
                {
                    dic_values.Add(tstrs[i], "TRUE");
                }
            }
        }
    }

    public bool Has(string key)
    {
        return dic_values.ContainsKey(key);
    }

    public int GetAsInt(string key_name, int default_value = 0)
    {
        if (dic_values.ContainsKey(key_name))
        {
            // int.Parse throws on a non-numeric value instead of returning the default.
            return int.Parse(dic_values[key_name]);
        }
        return default_value;
    }

    public float GetAsFloat(string key_name, float default_value = 0)
    {
        if (dic_values.ContainsKey(key_name))
        {
            // Invariant culture makes '.' the decimal separator regardless of the system locale.
            return float.Parse(dic_values[key_name], System.Globalization.CultureInfo.InvariantCulture);
        }
        return default_value;
    }

    public string GetAsString(string key_name, string default_str = "")
    {
        if (dic_values.ContainsKey(key_name))
        {
            return dic_values[key_name];
        }
        return default_str;
    }

    public Fraction GetAsFraction(string key_name, Fraction default_ = Fraction.PLAYER)
    {
        if (dic_values.ContainsKey(key_name))
        {
            // Both the short and the full codes are accepted; an unrecognized value falls through
            // to the default.
            if (dic_values[key_name] == "P" || dic_values[key_name] == "PLAYER") return Fraction.PLAYER;
            if (dic_values[key_name] == "M" || dic_values[key_name] == "MONSTER") return Fraction.MONSTER;
            if (dic_values[key_name] == "A" || dic_values[key_name] == "ALLY") return Fraction.ALLY;
            if (dic_values[key_name] == "E" || dic_values[key_name] == "ENEMY") return Fraction.ENEMY;
            if (dic_values[key_name] == "B" || dic_values[key_name] == "BOTH") return Fraction.BOTH;
        }

        return default_;
    }

    public UNIT_TYPE GetAsUnitType(string key_name, UNIT_TYPE default_ = UNIT_TYPE.ALL)
    {
        if (dic_values.ContainsKey(key_name))
        {
            // "A" maps to ALL here, whereas GetAsFraction maps it to ALLY.
            if (dic_values[key_name] == "B" || dic_values[key_name] == "BD") return UNIT_TYPE.BD;
            if (dic_values[key_name] == "T" || dic_values[key_name] == "TROOP") return UNIT_TYPE.TROOP;
            if (dic_values[key_name] == "G" || dic_values[key_name] == "GUARD") return UNIT_TYPE.GUARD;
            if (dic_values[key_name] == "A" || dic_values[key_name] == "ALL") return UNIT_TYPE.ALL;
        }

        return default_;
    }

    public bool GetAsBool(string key_name, bool default_value = false)
    {
        if (dic_values.ContainsKey(key_name))
        {
            // A present value other than TRUE, true or + reads as false, not as the default.
            return dic_values[key_name] == "TRUE" || dic_values[key_name] == "true" || dic_values[key_name] == "+";
        }
        return default_value;
    }

    /// <summary>
    /// key_name2 is consulted only when key_name is absent.
    /// </summary>
    public int GetAsInt2(string key_name, string key_name2, int default_value = 0)
    {
        if (dic_values.ContainsKey(key_name))
        {
            return int.Parse(dic_values[key_name]);
        }
        if(dic_values.ContainsKey(key_name2))
        {
            return int.Parse(dic_values[key_name2]);
        }
        return default_value;
    }

    public float GetAsFloat2(string key_name, string key_name2, float default_value = 0)
    {
        if (dic_values.ContainsKey(key_name))
        {
            return float.Parse(dic_values[key_name], System.Globalization.CultureInfo.InvariantCulture);
        }
        if(dic_values.ContainsKey(key_name2))
        {
            return float.Parse(dic_values[key_name2], System.Globalization.CultureInfo.InvariantCulture);
        }
        return default_value;
    }

    public string GetAsString2(string key_name, string key_name2, string default_str = "")
    {
        if (dic_values.ContainsKey(key_name))
        {
            return dic_values[key_name];
        }
        if(dic_values.ContainsKey(key_name2))
        {
            return dic_values[key_name2];
        }
        return default_str;
    }

    public bool GetAsBool2(string key_name, string key_name2, bool default_value = false)
    {
        if (dic_values.ContainsKey(key_name))
        {
            return dic_values[key_name] == "TRUE" || dic_values[key_name] == "true" || dic_values[key_name] == "+";
        }
        if(dic_values.ContainsKey(key_name2))
        {
            return dic_values[key_name2] == "TRUE" || dic_values[key_name2] == "true" || dic_values[key_name2] == "+";
        }
        return default_value;
    }

    public T GetAsEnum<T>(string key_name, T default_value = default(T)) where T : Enum
    {
        if (dic_values.ContainsKey(key_name))
        {
            // Enum.Parse is case-sensitive here and throws on a name not defined in T.
            return (T)Enum.Parse(typeof(T), dic_values[key_name]);
        }
        return default_value;
    }

    public int ObjValueAsInt()
    {
        // Throws when object_value is null or is not an integer.
        return int.Parse(object_value);
    }

    public float ObjValueAsFloat(float default_value = 0f)
    {
        if (object_value == null || object_value == "") return default_value;
        float v = default_value;
        // AllowThousands lets "1,000" parse as 1000; unparsable text returns the default.
        if (float.TryParse(object_value, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out v))
        {
            return v;
        }

        return default_value;
    }

    public string ObjValueAsString()
    {
        return object_value;
    }

    public bool ObjValueAsBool(bool default_value = false)
    {
        if (string.IsNullOrEmpty(object_value)) return default_value;
        // Unlike GetAsBool, "+" is not accepted here.
        return object_value == "TRUE" || object_value == "true";
    }

    public override string ToString()
    {
        return name;
    }
}
