/*
 * Base classes for data-table rows. SDBase offers Fill overloads that convert CSV cell text into
 * typed fields with lenient defaults, and SDBase<T> adds static registries for each row type. A
 * loader creates one instance per row and calls ParseLine or ParseComment; ParseLine does nothing
 * in the base. The Add methods register an item in the static dic, keyed by name or by cate/name.
 * Comment rows beginning with name and validate build validate_name and dic_validate, state shared
 * by every instance of T.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using System;
using System.Globalization;

public class SDBase<T> : SDBase where T : SDBase
{
    public static string path;

    /// <summary>
    /// There is one registry per closed generic type, since the statics of SDBase&lt;T&gt; are
    /// separate for each T.
    /// </summary>
    public static Dictionary<string, T> dic = new Dictionary<string, T>();
    /// <summary>
    /// Column headers from a comment row that starts with name; entry i-1 pairs with cell i of a
    /// validate row.
    /// </summary>
    protected static List<string> validate_name = new List<string>();
    /// <summary>
    /// Keyed by ParsableObject reference, so identical descriptor text from two rows gives two
    /// entries.
    /// </summary>
    protected static Dictionary<ParsableObject, string> dic_validate = new Dictionary<ParsableObject, string>();

    public static void Clear()
    {
        dic.Clear();
    }

    protected void AddItemToDictionary(T item)
    {
        // The key is this instance's name, not item's.
        if (!dic.ContainsKey(this.name))
            dic.Add(this.name, item);
        else
        {
            // A repeated key keeps the first item and only logs an error.
            Debug.LogError(string.Format("SD表格同名警告 Table={0} Key={1}", this.GetType().Name, name));
        }
    }

    protected void AddItemToDictionaryWithCate(T item)
    {
        // Example: cate weapon and name sword give the key weapon/sword.
        var key = item.cate + "/" + item.name;
        if (!dic.ContainsKey(key))
            dic.Add(key, item);
        else
        {
            Debug.LogError(string.Format("SD表格同名警告 Table={0} Key={1}", this.GetType().Name, key));
        }
    }

    public static bool Has(string str, bool alert = true)
    {
        if (str == null) return false;
        // With alert on, a non-empty missing key also logs an error; the return value is the same
        // either way.
        if(alert)
        {
            if(str != null && str != "" && !dic.ContainsKey(str))
            {
                Debug.LogError(typeof(T) + " can not find " + str);
            }
        }
        return dic.ContainsKey(str);
    }

    public void DoListString(List<string> list, string[] line, int i, out string value)
    {
        // The i++ changes only the local copy, so callers advance their own index.
        Fill(line[i++], out value);
        if(!string.IsNullOrEmpty(value))
        {
            list.Add(value);
        }
    }

    public void DoListPO(List<ParsableObject> list, string[] line, int i, out ParsableObject value)
    {
        Fill(line[i++], out value);
        if(value != null)
        {
            list.Add(value);
        }
    }

    public override void ParseComment(string[] line)
    {
        base.ParseComment(line);
        if(line.Length == 0)
        {
            Debug.LogError("表为空！");
            return;
        }
        // The cells after the first are column headers, stored in order.
        if (line[0] == "name")
        {
            for (int i = 1; i < line.Length; i++)
            {
                validate_name.Add(line[i]);
            }
        }
        else if (line[0] == "validate")
        {
            for (int i = 1; i < line.Length; i++)
            {
                ParsableObject po = null;
                // Empty cells and cells containing '#' are skipped, but later cells keep their i-1
                // header pairing.
                if(!string.IsNullOrEmpty(line[i]) && !line[i].Contains("#"))
                {
                    po = new ParsableObject();
                    po.Parse(line[i]);
                    // name stays null when the text starts with '/', or contains '@' but no '('
                    // after its first character.
                    if(po.name != null)
                    {
                        // Without a leading value, the column header is stored; e.g. under header
                        // hp, "Range(@min=1)" stores hp, while "Range(10@min=1)" stores 10.
                        if(string.IsNullOrEmpty(po.object_value))
                        {
                            dic_validate.Add(po, validate_name[i-1]);
                        }
                        else
                        {
                            dic_validate.Add(po, po.object_value);
                        }
                    }
                    else
                    {
                        Debug.LogErrorFormat("校验数据错误，请确定校验对象以及校验方法！{0}", line[i]);
                    }
                }
            }
        }
    }
}

public class SDBase
{
    public string name;
    public string cate;

    public virtual void Reset() { }

    public virtual void ParseLine(string[] line)
    {

    }



    protected void Fill(string str_field, out bool field)
    {
        // Only TRUE and + read as true; anything else, including lowercase true, is false.
        field = str_field == "TRUE" || str_field == "+";
    }

    public virtual void ParseComment(string[] line)
    {

    }

    protected void FillEnum<T>(string str_field, out T field)
        where T:struct
    {
        // Matching ignores case; an unknown name yields default(T).
        if(!System.Enum.TryParse<T>(str_field, true, out field))
        {
            field = default(T);
        }
    }

    protected void Fill(string str_field, out int field)
    {
        // Empty or non-numeric text leaves the field at 0.
        int.TryParse(str_field, out field);
    }

    protected void Fill(string str_field, out string field)
    {
        // "~" copies this row's name, which must already be filled for the value to be meaningful.
        if(str_field == "~")
        {
            field = name;
            return;
        }
        field = str_field;
    }

    protected void Fill(string str_field, out float field)
    {
        float.TryParse(str_field, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out field);
    }

    protected void Fill(string str_field, out float[] field)
    {
        List<float> floats = new List<float>();
        // Values are separated by '='; e.g. "1.5=2=x" gives [1.5, 2, 0].
        var ss = str_field.Split('=');
        foreach (var s in ss)
        {
            float f = 0;
            float.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out f);
            floats.Add(f);
        }

        field = floats.ToArray();
    }

    protected void Fill(string str_field, out int[] field)
    {
        List<int> ints = new List<int>();
        // "3=4" gives [3, 4], and an empty string gives [0].
        var ss = str_field.Split('=');
        foreach (var s in ss)
        {
            int i = 0;
            int.TryParse(s, out i);
            ints.Add(i);
        }

        field = ints.ToArray();
    }

    public void Fill(string str, out string[] res_cb)
    {
        res_cb = str.Split('=');
    }

    public void Fill(string str_field, out ParsableObject field)
    {
        field = null;
        if (str_field.Length <= 0)      // 如果为空，返回空
            return;

        // A leading '/' leaves the field null.
        if (str_field[0] == '/')
            return;

        field = new ParsableObject();
        field.Parse(str_field);
    }

    protected void Fill(string str_field, out UNIT_TYPE field)
    {
        // Codes other than T and G give BD; unlike ParsableObject.GetAsUnitType, there is no ALL
        // code here.
        field = UNIT_TYPE.BD;
        switch (str_field)
        {
            case "B":
                field = UNIT_TYPE.BD;
                break;
            case "T":
                field = UNIT_TYPE.TROOP;
                break;
            case "G":
                field = UNIT_TYPE.GUARD;
                break;
        }
    }

    protected void Fill(string str_field, out UNIT_RACE field)
    {
        // Any name not listed gives NONE.
        field = UNIT_RACE.NONE;
        switch (str_field)
        {
            case "PLAYER":
                field = UNIT_RACE.PLAYER;
                break;
            case "STONE":
                field = UNIT_RACE.STONE;
                break;
            case "BUG":
                field = UNIT_RACE.BUG;
                break;
            case "MAC":
                field = UNIT_RACE.MAC;
                break;
        }
    }

    protected void Fill(string str_field, out MOVE_TYPE field)
    {
        field = MOVE_TYPE.WALKER;
        switch (str_field)
        {
            case "WALKER":
                field = MOVE_TYPE.WALKER;
                break;
            case "FLOAT":
                field = MOVE_TYPE.FLOAT;
                break;
        }
    }

    protected void Fill(string str_field, out EffectTimeType field)
    {
        // Any other text, including an empty cell, gives TIME_PASS.
        field = EffectTimeType.TIME_PASS;
        switch (str_field)
        {
            case "fixed":
                field = EffectTimeType.FIXED;
                break;
            case "layer_pass":
                field = EffectTimeType.LAYER_PASS;
                break;
            case "layer":
                field = EffectTimeType.LAYER;
                break;
        }
    }
}
