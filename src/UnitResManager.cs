/*
 * Singleton that caches unit model prefabs loaded from Resources under "unit/" and spawns their
 * animations, either fresh or from a per-model pool. A name whose prefab or UnitRes component is
 * missing is cached as the shared default resource, so it is looked up only once. Clear empties
 * the pools and the default but keeps the prefab cache.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Security;
using UnityEngine;

public class UnitResManager:SingletonCMN<UnitResManager>
{
    public Dictionary<string,UnitRes> dic_unit_prefab=new Dictionary<string, UnitRes>();
    public Dictionary<string,Pool> dic_unit_pool=new Dictionary<string, Pool>();
    UnitRes default_unit;
    public void Clear()
    {
        dic_unit_pool.Clear();
        default_unit=null;
    }
    public UnitRes AcquireAniRes(string model_name)
    {
        if (!dic_unit_prefab.ContainsKey(model_name))
        {
            GameObject go=Resources.Load<GameObject>("unit/"+model_name);
            if (go==null)
            {
                // Only a missing prefab logs a warning; a prefab without a UnitRes component falls
                // back silently.
                Debug.LogWarning("Cannot find unit prefab: "+model_name);
                dic_unit_prefab.Add(model_name,GetDefault());
            }
            else
            {
                UnitRes res=go.GetComponent<UnitRes>();
                if (res==null)
                {
                    dic_unit_prefab.Add(model_name,GetDefault());
                }
                else
                {
                    // Each found prefab runs Init once, when it is first cached.
                    res.Init();
                    dic_unit_prefab.Add(model_name,res);
                }
            }
        }
        return dic_unit_prefab[model_name];
    }
    public bool AniExists(string model_name)
    {
        // Cached names report true, including those that fell back to the default. Uncached names
        // are loaded to check but are not cached.
        if (!dic_unit_prefab.ContainsKey(model_name))
        {
            GameObject go=Resources.Load<GameObject>("unit/"+model_name);
            if (go==null)
            {
                return false;
            }
            if (go.GetComponent<UnitRes>()==null)
            {
                return false;
            }
        }
        return true;
    }
    public UnitRes GetDefault()
    {
        if (default_unit==null)
        {
            GameObject go=Resources.Load<GameObject>("UnitDefault");
            default_unit=go.GetComponent<UnitRes>();
            default_unit.Init();
        }
        return default_unit;
    }
    //直接生成一个对应Ani否则生出一个default对应的Ani
    public UnitAni SpawnAniDirectly(string model_name, float scale=1)
    {
        UnitRes ur=AcquireAniRes(model_name);
        UnitAni ac=ur.GenAni();
        ac.FirstInit();
        // Scale is the prefab root's x scale times scale, so 0.5 and 2 give 1 on every axis.
        ac.transform.localScale=Vector3.one*ur.transform.localScale.x*scale;
        return ac;
    }
    //从Pool里生成一个对应Ani否则生出一个default对应的Ani
    public UnitAni SpawnAniWithPool(string model_name, float scale=1)
    {
        UnitRes ur=AcquireAniRes(model_name);
        if (!dic_unit_pool.ContainsKey(model_name))
        {
            // Each pool is created once per model name and gets its resource before Init.
            UnitAniPool inst=new UnitAniPool();
            inst.res=ur;
            inst.Init();
            dic_unit_pool.Add(model_name,inst);
        }
        // Unlike SpawnAniDirectly, this path does not call FirstInit on pooled items.
        Component item=dic_unit_pool[model_name].GetItem() as Component;
        item.transform.localScale=Vector3.one*ur.transform.localScale.x*scale;
        return item as UnitAni;
    }
    public bool HasAni(string model_name)
    {
        return AniExists(model_name);
    }
}
