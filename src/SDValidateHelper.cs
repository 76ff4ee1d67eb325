/*
 * Checks static data tables against validation rules and logs each problem to Unity's console.
 * ValidateAll reads the rule table from the base type of T, where each rule object is paired with
 * the name of a field on T. For each rule it builds a per-value check from the rule's kind and
 * options, then passes that check to ValidateItems, which runs it over that field in every record
 * of T's table. The helpers resolve classes by name, look up referenced records through a static
 * Has method, load assets with Resources.Load, and filter or read keyed sub-objects.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public static class SDValidateHelper
{

    /// <summary>
    /// Separator for the list options name, ignore and key; 'a||b' gives two entries because empty
    /// entries are dropped.
    /// </summary>
    static char[] SPLIT_CHAR = new char[] { '|' };

    /// <summary>
    /// Runs every rule registered for T in one pass. Rules are independent, so a broken rule or a
    /// missing field skips only that rule, and later rules still run.
    /// </summary>
    public static void ValidateAll<T>() where T : SDBase<T>
    {
        UnityEngine.Debug.LogFormat("开始检验{0}", typeof(T).Name);

        var t = typeof(T);
        // The rule dictionary is a public static field named dic_validate on the base type. It is
        // keyed by rule object, and each value is the name of the field of T that the rule checks.
        var validate_dic = t.BaseType.GetField("dic_validate",
            BindingFlags.Static | BindingFlags.Public).GetValue(null) as
                Dictionary<ParsableObject, string>;
        foreach (var pair in validate_dic)
        {
            var f = t.GetField(pair.Value);
            // The missing field is logged and its rule is skipped.
            if (f == null)
            {
                UnityEngine.Debug.LogErrorFormat("获取字段{0}失败，请检查字段名是否一致", pair.Value);
                continue;
            }
            // Options shared by the rule kinds: name and ignore filter sub-objects by their name,
            // key picks which of their entries to check, and empty (true when absent) decides
            // whether a null or empty cell passes.
            var names = pair.Key.GetAsString("name", "").Split(SPLIT_CHAR, StringSplitOptions.RemoveEmptyEntries);
            var ignores = pair.Key.GetAsString("ignore", "").Split(SPLIT_CHAR, StringSplitOptions.RemoveEmptyEntries);
            var keys = pair.Key.GetAsString("key", "").Split(SPLIT_CHAR, StringSplitOptions.RemoveEmptyEntries);
            bool allow_empty = pair.Key.GetAsBool("empty", true);
            // The rule object's own name picks the kind; a name that matches no case runs nothing
            // for this field.
            switch (pair.Key.name)
            {
                case "CLASS":
                    {
                        var prefix = pair.Key.GetAsString("prefix", "");
                        // CLASS requires the value to name a type that exists once prefix is
                        // prepended.
                        ValidateItems<T>(f, value =>
                        {
                            if (value == null)
                            {
                                return HasClass(null, prefix, allow_empty, true);
                            }

                            // Sub-objects are read through keys only when the rule lists keys;
                            // without keys, a sub-object is checked by its ToString text.
                            if (keys.Length != 0 && value is ParsableObject)
                            {
                                var po = value as ParsableObject;
                                if (!ShouldCheckPO(po, names, ignores))
                                {
                                    return true;
                                }
                                // Only the first key is used here, so key 'obj|name' checks the
                                // object value alone.
                                var key = GetPoKey(po, keys[0]);
                                return HasClass(key, prefix, allow_empty, true);
                            }
                            else
                            {
                                var sv = value.ToString();
                                // A plain value equal to an ignore entry passes without a lookup;
                                // the comparison is exact and case-sensitive.
                                foreach(var ig in ignores)
                                {
                                    if (sv == ig)
                                    {
                                        return true;
                                    }
                                }
                                return HasClass(sv, prefix, allow_empty, true);
                            }
                        });
                    }
                    break;
                case "REF":
                    {
                        // REF checks that the value names an existing record in table SD_<sd>, or
                        // failing that in SD_<sd2>; with sd 'Item' the type looked up is SD_Item.
                        var sd_name = "SD_" + pair.Key.GetAsString("sd", "");
                        var sd2_name = "SD_" + pair.Key.GetAsString("sd2", "");
                        // This lookup is case-insensitive and gives null instead of throwing when
                        // no type matches; an unresolved sd2 leaves the fallback off.
                        var t2 = Type.GetType(sd_name, false, true);
                        var t3 = Type.GetType(sd2_name, false, true);
                        // The static Has methods live on the base type, so both lookups step up
                        // one level before GetMethod.
                        if (t3 != null) t3 = t3.BaseType;
                        if (t2 == null)
                        {
                            UnityEngine.Debug.LogError("校验格式错误，请检查 " + t.Name + " REF " + sd_name);
                            break;
                        }
                        // Only reached when the sd type was found.
                        t2 = t2.BaseType;
                        var check_has_func = t2.GetMethod("Has");
                        MethodInfo check_has_func_2 = null;
                        if (t3 != null)
                        {
                            check_has_func_2 = t3.GetMethod("Has");
                        }
                        // Calls the static Has(name, false) on the primary table, then on the
                        // fallback. A miss is logged against the table tried last, so when a
                        // fallback exists only the sd2 name appears in the message.
                        Func<string, bool> CHECKER = (name => 
                        {
                            var exists = (bool)check_has_func?.Invoke(null, new object[] { name, false });
                            if (!exists && check_has_func_2 != null)
                            {
                                exists = (bool)check_has_func_2?.Invoke(null, new object[] { name, false });
                                if (!exists)
                                {
                                    UnityEngine.Debug.LogErrorFormat("引用对象不存在 {0}:{1}", sd2_name, name);
                                } 
                            }
                            else if(!exists)
                            {
                                UnityEngine.Debug.LogErrorFormat("引用对象不存在 {0}:{1}", sd_name, name);
                            }
                            return exists;
                        });

                        // Null cells follow the empty option; sub-objects are filtered and then
                        // read by the first key, as in CLASS.
                        ValidateItems<T>(f, value =>
                        {
                            if (value == null)
                            {
                                if (allow_empty)
                                {
                                    return true;
                                }
                                UnityEngine.Debug.LogErrorFormat("{0}不允许为空", f.Name);
                                return false;
                            }
                            bool result = true;
                            var str = "";
                            if (value is ParsableObject && keys.Length != 0)
                            {
                                var po = value as ParsableObject;
                                if (!ShouldCheckPO(po, names, ignores))
                                {
                                    return true;
                                }
                                str = GetPoKey(po, keys[0]);
                            }
                            else
                            {
                                str = value.ToString();
                            }
                            // Empty key text counts as valid even when empty is false; only null
                            // cells are held to that option here.
                            if (!string.IsNullOrEmpty(str))
                            {
                                result = result && CHECKER(str);
                            }
                            return result;
                        });
                    }
                    break;
                case "RES":
                    {
                        var res_cate = pair.Key.GetAsString("cate", "");
                        // A non-empty cate becomes a folder prefix, so cate 'fx' and value 'hit'
                        // load the path 'fx/hit'.
                        if (!string.IsNullOrEmpty(res_cate)) { res_cate += "/"; }
                        Func<string, bool> RES_CHECK = (res_name =>
                        {
                            if (string.IsNullOrEmpty(res_name))
                            {
                                if (!allow_empty)
                                {
                                    UnityEngine.Debug.LogErrorFormat("资源不能为空");
                                }
                                return allow_empty;
                            }
                            var path = res_cate + res_name;
                            var obj = UnityEngine.Resources.Load(path);
                            if (obj == null)
                            {
                                UnityEngine.Debug.LogErrorFormat("资源不存在 {0}", path);
                                return false;
                            }
                            return true;
                        });

                        ValidateItems<T>(f, value =>
                        {
                            if (value == null)
                            {
                                // A null cell goes through the empty-name branch, so it passes
                                // exactly when empty is allowed.
                                return RES_CHECK("");
                            }
                            ParsableObject po = null;
                            if (value is ParsableObject && keys.Length != 0)
                            {
                                po = value as ParsableObject;
                                if (!ShouldCheckPO(po, names, ignores))
                                {
                                    return true;
                                }
                                var result = true;
                                // Unlike CLASS and REF, every listed key is loaded. After the
                                // first missing asset, the remaining keys are not tried, because
                                // && stops evaluating.
                                foreach (var k in keys)
                                {
                                    result = result && RES_CHECK(GetPoKey(po, k));
                                }
                                return result;
                            }
                            else
                            {
                                var obj_name = value.ToString();
                                return RES_CHECK(obj_name);
                            }
                        });
                    }
                    break;
                case "ICON":
                    {
                        var cate = pair.Key.GetAsString("cate", "");
                        var split = pair.Key.GetAsString("split", "");
                        // ICON resolves the value in IconDic under category cate.
                        ValidateItems<T>(f, value =>
                        {
                            if (value == null)
                            {
                                if (allow_empty)
                                {
                                    return true;
                                }
                                UnityEngine.Debug.LogError("图标不能为空!");
                                return false;
                            }
                            string icon_name = value.ToString();
                            if (!string.IsNullOrEmpty(split))
                            {
                                // Only the text before the first occurrence of split's first
                                // character is used; for example, split '_' turns 'sword_2' into
                                // 'sword'.
                                icon_name = icon_name.Split(split[0], StringSplitOptions.None)[0];
                            }
                            // A missing icon is logged, but the item still counts as valid, so it
                            // never adds a table-level error.
                            if (IconDic.self.Get(cate, icon_name) == null)
                            {
                                UnityEngine.Debug.LogErrorFormat("{0}图标不存在{1}", cate, icon_name);
                            }
                            return true;
                        });
                    }
                    break;
                case "PO_KEY":
                    {
                        ValidateItems<T>(f, value =>
                        {
                            if (value == null)
                            {
                                return true;
                            }
                            // Values that are not sub-objects pass. For sub-objects, every listed
                            // key must give non-empty text, and the check stops at the first
                            // missing key.
                            ParsableObject po = value as ParsableObject;
                            if(po==null)
                             return true;
                            if (!ShouldCheckPO(po, names, ignores))
                            {
                                return true;
                            }
                            foreach(var k in keys)
                            {
                                if (string.IsNullOrEmpty(GetPoKey(po,k)))
                                {
                                    UnityEngine.Debug.LogErrorFormat("PO缺少关键字{0}", k);
                                    return false;
                                }
                            }
                            return true;
                        });

                    }
                    break;
                case "REF_OR_RES":
                    {
                        var sd_name = "SD_" + pair.Key.GetAsString("sd", "");
                        var ror_cate = pair.Key.GetAsString("cate", "");
                        // Unlike REF, this lookup is case-sensitive; an unknown sd name is logged
                        // and the rule is skipped.
                        var ror_type = Type.GetType(sd_name);
                        if (ror_type == null)
                        {
                            UnityEngine.Debug.LogError("校验格式错误，请检查 " + t.Name + " REF_OR_RES " + sd_name);
                            break;
                        }
                        ValidateItems<T>(f, value =>
                        {
                            // A null cell passes only when empty values are allowed.
                            if (value == null)
                            {
                                return allow_empty;
                            }
                            var name = value.ToString();
                            // Both lookups run with empty allowed and alerts off, so only the
                            // single combined message below is logged. An existing record is
                            // accepted before any asset load is attempted.
                            if (HasRef(ror_type, name, true, false) || HasRes(name, ror_cate, true, false))
                            {
                                 return true;
                            }
                            else
                            {
                                UnityEngine.Debug.LogErrorFormat("找不到 {0} 引用或资源: {1}", ror_type.Name, name);
                                return false;
                            }
                        });
                    }
                    break;
                case "MAP":
                    {
                        ValidateItems<T>(f, value =>
                        {
                            if (value == null)
                            {
                                return allow_empty;
                            }
                            var name = value.ToString();
                            // The literal RD is accepted without any map lookup.
                            if(name == "RD")
                            {
                                return true;
                            }
                            // A name passes if either the random-map lookup or the named-map
                            // lookup finds it.
                            if (MapManager.self.GetRandomMap(name)==null && MapManager.self.GetMapByName(name)==null)
                            {
                                UnityEngine.Debug.LogErrorFormat("地图不存在: {0}", name);
                                return false;
                            }
                            return true;
                        });

                    }
                    break;
            }
        }
        UnityEngine.Debug.LogFormat("{0}检验结束", typeof(T).Name);
    }

    /// <summary>
    /// Resolves prefix plus class_name with Type.GetType, which searches only the calling assembly
    /// and the core library when no assembly name is given. An empty name passes unless empty is
    /// disallowed and alert is on.
    /// </summary>
    static bool HasClass(string class_name, string prefix, bool allow_empty=false, bool alert=true)
    {
        if (string.IsNullOrEmpty(class_name))
        {
            if (!allow_empty & alert)
            {
                UnityEngine.Debug.LogError("类不能为空");
                return false;
            }
            else
            {
                return true;
            }
        }
        var t = Type.GetType(prefix + class_name);
        if (t == null)
        {
            if(alert)
                UnityEngine.Debug.LogErrorFormat("找不到类: {0}", prefix+ class_name);
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Checks that ref_name exists in table type ref_sd by invoking the static Has(name, false)
    /// found on its base type. Empty names pass unless allow_empty is false.
    /// </summary>
    static bool HasRef(Type ref_sd, string ref_name, bool allow_empty = true, bool alert=true)
    {
        var ref_has = ref_sd.BaseType.GetMethod("Has");
        if (string.IsNullOrEmpty(ref_name))
        {
            if (!allow_empty)
            {
                if(alert)
                    UnityEngine.Debug.LogErrorFormat("{0} 引用不能为空", ref_sd.Name);
                return false;
            }
            else
            {
                return true;
            }
        }
        var result = (bool)ref_has.Invoke(null, new object[] { ref_name, false });
        if (!result)
        {
            if(alert)
                UnityEngine.Debug.LogErrorFormat("引用对象不存在 {0}:{1}", ref_sd.Name, ref_name);
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Empty names return true in every case. A non-empty name passes when Resources.Load finds an
    /// asset at cate/name, or at the name alone when cate is empty.
    /// </summary>
    static bool HasRes(string res_name, string res_cate, bool allow_empty = true, bool alert=true)
    {
        if (string.IsNullOrEmpty(res_name))
        {
            if (!allow_empty)
            {
                if(alert)
                    UnityEngine.Debug.LogError("资源不能为空");
            }
            return true;
        }
        else
        {
            string path;
            if(string.IsNullOrEmpty(res_cate))
            {
                path = res_name;
            }
            else
            {
                path = res_cate + "/" + res_name;
            }
            var obj = UnityEngine.Resources.Load(path);
            if(obj==null)
            {
                if(alert)
                    UnityEngine.Debug.LogErrorFormat("资源不存在{0}", path);
                return false;
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// Ignore wins over name: a sub-object listed in both is skipped. With no names listed, every
    /// sub-object that is not ignored is checked; otherwise only those whose name is listed are
    /// checked.
    /// </summary>
    static bool ShouldCheckPO(ParsableObject po, string[] name, string[] ignore)
    {
        foreach(var n in ignore)
        {
            if (po.name == n)
            {
                return false;
            }
        }
        if (name.Length==0)
        {
            return true;
        }
        foreach(var n in name)
        {
            if(po==null)
                UnityEngine.Debug.Log("error");
            if (po.name == n)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Maps a key option to text on a sub-object: '' and 'name' give its name, 'obj' gives its
    /// object value, and any other key gives the entry of that name, or '' when it is absent.
    /// </summary>
    static string GetPoKey(ParsableObject po, string key)
    {
        switch(key)
        {
            case "":
            case "name":
                return po.name;
            case "obj":
                return po.object_value;
            default:
                return po.GetAsString(key,"");
        }
    }

    /// <summary>
    /// Runs valid_act on field in every record of T and logs one error per failing record, giving
    /// table, column and row.
    /// </summary>
    static void ValidateItems<T>(FieldInfo field, Func<object,bool> valid_act) where T : SDBase<T>
    {
        var t = typeof(T);
        // The record dictionary is a non-public static field named dic on the base type. Its keys
        // are not used; each record's own name serves as the row in messages.
        var sd_dic = t.BaseType.GetField("dic", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy).GetValue(null) as Dictionary<string, T>;
        foreach (var sd in sd_dic.Values)
        {
            var value = field.GetValue(sd);

            bool result = true;
            // Lists and arrays of strings or sub-objects are checked element by element, and an
            // empty collection passes. After the first failing element the rest are skipped, so
            // only the first failing element's own messages appear.
            if (value is List<string>)
            {
                foreach (string sv in value as List<string>)
                {
                    result = result && valid_act(sv);
                }
            }
            else if (value is List<ParsableObject>)
            {
                foreach (ParsableObject pv in value as List<ParsableObject>)
                {
                    result = result && valid_act(pv);
                }
            }
            else if (value is string[])
            {
                foreach (string sv in value as string[])
                {
                    result = result && valid_act(sv);
                }
            }
            else
            {
                result = result && valid_act(value);
            }

            if (!result)
            {
                // The argument order differs from the placeholder order: {1} is the record name
                // and {2} is the field name.
                UnityEngine.Debug.LogErrorFormat("校验错误: 表={0}   列={2}   行={1}", typeof(T).Name, sd.name, field.Name);
            }
        }
        
    }
}
