/*
 * Map point with a type, name, position and radius; nodes add node_id and next_pos links, and the
 * links are not serialized.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MapDesignPos
{
    public MapEdPointType type;
    [Multiline]
    public string name;
    public Vector2 pos;
    public float radius;
    public string node_id; //node独有
    [System.NonSerialized]
    public List<MapDesignPos> next_pos; //node独有



    public MapDesignPos()
    {
        next_pos = new List<MapDesignPos>();
    }

    public List<string> GetPath()
    {
        List<string> path = new List<string>();
        GetPath(path);
        return path;

    }

    /// <summary>
    /// Appends this id, then follows only the first neighbour whose id is not yet listed, so the
    /// result is one chain that ends where no unlisted neighbour remains.
    /// </summary>
    public void GetPath(List<string> parent)
    {
        parent.Add(node_id);
        foreach (var item in next_pos)
        {
            if (!parent.Contains(item.node_id))
            {
                item.GetPath(parent);
                break;
            }
        }
    }
}
