/*
 * Singleton that, in Init, loads every MapDesignObject under Resources/map/, drops those with
 * work_in_progress set, and keeps the rest in list_map and in dic_map by asset name. The
 * GetRandomMap overloads collect the maps matching map_type, and stage when given, each with
 * weight 1, and return WeightedList.TryGet's pick. GetMapByName returns null for an unknown name.
 */
using System.Collections.Generic;
using UnityEngine;
public class MapManager : SingletonCMN<MapManager>
{
	public List<MapDesignObject> list_map;
    
    //----
    protected override void Init()
    {
        base.Init();

        var list = Resources.LoadAll<MapDesignObject>("map/");

        list_map = new List<MapDesignObject>();
        dic_map = new Dictionary<string, MapDesignObject>();
        foreach (var item in list)
        {
            if (item.work_in_progress)
                continue;
            list_map.Add(item);
            // Two assets with the same name make Add throw.
            dic_map.Add(item.name,item);
        }
    }

	Dictionary<string, MapDesignObject> dic_map;

    public MapDesignObject GetRandomMap(string type, string stage)
    {
        WeightedList<MapDesignObject> maps = new WeightedList<MapDesignObject>();
        foreach (var item in list_map)
        {
            if (item.map_type == type && item.stage == stage)
            {
                maps.Add(item, 1);
            }
        }
        return maps.TryGet(out _);
    }

    public MapDesignObject GetRandomMap(string type)
    {
        WeightedList<MapDesignObject> maps = new WeightedList<MapDesignObject>();
        foreach (var item in list_map)
        {
            if (item.map_type == type)
            {
                maps.Add(item, 1);
            }
        }
        return maps.TryGet(out _);
    }

    public MapDesignObject GetMapByName(string name)
    {
        if (dic_map.ContainsKey(name))
            return dic_map[name];
        return null;
    }
}
