/*
 * Base for test scripts built by name from a ParsableObject. Create maps po.name to a QuickTest_
 * class, caching the Type lookup, and instantiates it with the parsed data. Scripts that set
 * use_update are ticked by the manager with the game delta time until OnEnd clears the flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuickTestScript : CoroutineObject
{
    private static Dictionary<string, Type> dic_type = new Dictionary<string, Type>();

    public bool use_update = false;

    public ParsableObject po;

    public static QuickTestScript Create(ParsableObject po)
    {
        string type_name = "QuickTest_" + po.name;
        Type type_obj;
        // Lookups are cached per type name, including lookups that found no type.
        if (!dic_type.TryGetValue(type_name, out type_obj))
        {
            type_obj = Type.GetType(type_name);
            dic_type.Add(type_name, type_obj);
        }

        if (type_obj == null)
            Debug.LogError("找不到测试类: " + type_name);

        QuickTestScript qs = (QuickTestScript) System.Activator.CreateInstance(type_obj);
        if (qs == null)
        {
            Debug.LogError(type_name + "不是测试类");
            return null;
        }

        qs.po = po;
        return qs;
    }

    public virtual void OnStart()
    {
    }

    public virtual void OnUpdate()
    {
        // Feeds the game's scaled delta time into the update inherited from CoroutineObject.
        Update(STG.game_delta_time);
    }

    public virtual void OnEnd()
    {
        // Clearing use_update makes the manager drop the script on its next Update.
        use_update = false;
    }
}
