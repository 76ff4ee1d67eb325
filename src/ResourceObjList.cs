/*
 * Asset holding name-to-object pairs. On first lookup it is indexed into a dictionary and cached
 * by Resources path in a static table, so each list is loaded and indexed once.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ResourceObjTempItem
{
    public string name;
    public Object obj;
}

[CreateAssetMenu]
public class ResourceObjList : ScriptableObject
{
    public string type_string;
    public int total;
    public Dictionary<string, object> dic;

    public List<ResourceObjTempItem> temp_list = new List<ResourceObjTempItem>();

    public static Dictionary<string, ResourceObjList> all_reslist = new Dictionary<string, ResourceObjList>();

    public static ResourceObjList GetList(string dic_name)
    {
        if (!all_reslist.ContainsKey(dic_name))
        {
            // Resources.Load returns null when no asset matches the path, in which case Init
            // throws.
            var list = Resources.Load<ResourceObjList>(dic_name);
            list.Init();
            all_reslist.Add(dic_name, list);
        }
        return all_reslist[dic_name];
    }

    void Init()
    {
        dic = new Dictionary<string, object>();
        foreach(var t_item in this.temp_list)
        {
            // Duplicate names in temp_list make Add throw.
            dic.Add(t_item.name, t_item.obj);
        }
    }
}
