/*
 * Dictionary get-or-create and destroy-all-children extensions.
 */
using System.Collections.Generic;
using UnityEngine;
public static class DIC_EXT
{
    public static T Acquire<T>(this Dictionary<string, T> dic, string key) where T : new()
    {
        if (!dic.ContainsKey(key))
        {
            dic.Add(key,new T());
        }
        return dic[key];
    }

    public static void DestroyChildren (this Transform t)
    {
        bool check_if_play = Application.isPlaying;

        while (t.childCount != 0)
        {
            var child = t.GetChild(0);
            if (check_if_play)
            {
                // Destroy only takes effect at frame end, so detaching first lowers childCount and
                // lets the loop end; outside play mode DestroyImmediate removes the child at once.
                child.parent = null;
                GameObject.Destroy(child.gameObject);
            }
            else
            {
                GameObject.DestroyImmediate(child.gameObject);
            }
        }
    }
} 
