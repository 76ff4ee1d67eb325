/*
 * Stores values of a fixed set of types under string keys, reads them back through typed getters
 * that return a default for a missing key, and writes itself as JSON-like text through
 * DynObParser.ToString. DynObParser.ParseValueString rebuilds these objects from that text, but
 * numbers come back as float and bools and enums come back as strings. Because of this, several
 * getters accept a second stored form.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
public class DynOb
{

    public Dictionary<string, System.Object> dic_values = new Dictionary<string, object>();


    // set

    public bool HasKey(string key)
    {
        return dic_values.ContainsKey(key);
    }

    /// <summary>
    /// Each overload adds the key when it is absent and overwrites it when present, so a later call
    /// with another type replaces the earlier value. The accepted types are exactly those that
    /// DynObParser.ToString has a branch for.
    /// </summary>
    public void SetKey(string key, string value)
    {
        if (!HasKey(key))
        {
            dic_values.Add(key, value);
        }
        else
        {
            dic_values[key] = value;
        }
    }

    public void SetKey(string key, bool value)
    {
        if (!HasKey(key))
        {
            dic_values.Add(key, value);
        }
        else
        {
            dic_values[key] = value;
        }
    }


    public void SetKey(string key, int value)
    {
        if (!HasKey(key))
        {
            dic_values.Add(key, value);
        }
        else
        {
            dic_values[key] = value;
        }
    }

    public void SetKey(string key, float value)
    {
        if (!HasKey(key))
        {
            dic_values.Add(key, value);
        }
        else
        {
            dic_values[key] = value;
        }
    }

    public void SetKey(string key, DynOb value)
    {
        if (!HasKey(key))
        {
            dic_values.Add(key, value);
        }
        else
        {
            dic_values[key] = value;
        }
    }

    public void SetKey(string key, Vector2 value)
    {
        if (!HasKey(key))
        {
            dic_values.Add(key, value);
        }
        else
        {
            dic_values[key] = value;
        }
    }

    public void SetKey(string key, Inctor2 value)
    {
        if (!HasKey(key))
        {
            dic_values.Add(key, value);
        }
        else
        {
            dic_values[key] = value;
        }
    }

    public void SetKey(string key, List<System.Object> value) {
        if (!HasKey(key))
        {
            dic_values.Add(key, value);
        }
        else
        {
            dic_values[key] = value;
        }
    }

    /// <summary>
    /// Copies into a new List&lt;object&gt; because DynObParser.ToString and GetKey_List recognise
    /// only List&lt;object&gt;. For example, a List&lt;int&gt; {1,2} is stored as two boxed ints.
    /// </summary>
    public void SetKey<T>(string key, List<T> value)
    {
        List<System.Object> v = new List<object>(value.Count);
        foreach (var item in value)
        {
            v.Add(item);
        }
        SetKey(key, v);
    }

    public void SetKey(string key, System.Enum value)
    {
        if (!HasKey(key))
        {
            dic_values.Add(key, value);
        }
        else
        {
            dic_values[key] = value;
        }
    }

    // get

    public string GetKey_String(string key, string default_value = "")
    {
        // A value that is not a string gives null because of the as cast.
        if (!HasKey(key))
        {
            return default_value;
        }
        return dic_values[key] as string;
    }

    public int GetKey_Int(string key_name, int default_value = 0)
    {
        if (!dic_values.ContainsKey(key_name))
        {
            return default_value;
        }

        // After a round trip through text every number is a float, so a stored 12 returns as 12f
        // and is converted here. A float such as 3.7f truncates to 3.
        if (dic_values[key_name].GetType() == typeof(int))
        {
            return (int)dic_values[key_name];
        }
        else
        {
            return (int)(float)dic_values[key_name];
        }
    }

    public bool GetKey_Bool(string key_name, bool defaultValue = false)
    {
        if (!dic_values.ContainsKey(key_name))
        {
            return defaultValue;
        }

        // Bools are written as the quoted text TRUE or FALSE and are parsed back as strings. FALSE
        // and any other text give false.
        if (dic_values[key_name].GetType() == typeof(bool))
        {
            return (bool)dic_values[key_name];
        }
        else
        {
            return (string)dic_values[key_name] == "TRUE";
        }
    }

    public float GetKey_Float(string key_name, float default_value = 0.0f)
    {
        if (!dic_values.ContainsKey(key_name))
        {
            return default_value;
        }

        return (float)dic_values[key_name];
    }

    public Vector2 GetKey_Vector(string key_name)
    {
        if (!dic_values.ContainsKey(key_name))
        {
            return Vector2.zero;
        }
        return (Vector2)dic_values[key_name];
    }

    public Inctor2 GetKey_Inctor(string key_name)
    {
        if (!dic_values.ContainsKey(key_name))
        {
            return Inctor2.Zero;
        }
        return (Inctor2)dic_values[key_name];
    }


    public T GetKey_Enum<T>(string key_name,T default_value) where T: Enum
    {
        if (!dic_values.ContainsKey(key_name))
        {
            return default_value;
        }

        // Enums are written as their quoted name, so after parsing they are strings and Enum.Parse
        // maps the name back. An unknown name throws.
        if (dic_values[key_name].GetType() == typeof(T))
        {
            return (T)dic_values[key_name];
        }
        else
        {
            string str = (string)dic_values[key_name];
            return (T)System.Enum.Parse(typeof(T), str);
        }
    }

    public DynOb GetKey_Obj(string key_name)
    {
        if (!dic_values.ContainsKey(key_name))
        {
            // The new empty DynOb is not stored in dic_values, so it only lets callers chain
            // lookups without a null check.
            return new DynOb();
        }

        return dic_values[key_name] as DynOb;
    }

    public List<System.Object> GetKey_List(string key_name)
    {
        if (!dic_values.ContainsKey(key_name))
        {
            return new List<object>();
        }

        return dic_values[key_name] as List<object>;
    }

    public List<T> GetKey_List<T>(string key_name)
    {
        List<T> value = new List<T>();
        if (!dic_values.ContainsKey(key_name))
        {
            return value;
        }

        // Each element is cast straight to T, so T must match the boxed element type. After
        // parsing, numbers are floats.
        var list = dic_values[key_name] as List<object>;
        foreach (var item in list)
        {
            value.Add((T)item);
        }

        return value;
    }


    // to string

    public override string ToString()
    {

        // Writes one "key":value pair per line, with each key placed between quotes as it is.
        string str = "{\n";

        // Starts true and turns false after the first pair, so a comma goes before every pair
        // except the first.
        bool no_first = true;
        foreach (var key in dic_values.Keys)
        {
            if (!no_first)
            {
                str += ",\n";
            }
            str += ("\"" + key + "\":" + DynObParser.ToString(dic_values[key]));

            no_first = false;
        }
        str += "\n" + "}";
        return str;
    }
    /// <summary>
    /// The result may be a DynOb, a List&lt;object&gt;, a string, a float, a Vector2 or an Inctor2.
    /// Empty text or a bare null gives an empty DynOb.
    /// </summary>
    public static object Parse(string str)
    {
        return DynObParser.ParseValueString(str);
    }
}
