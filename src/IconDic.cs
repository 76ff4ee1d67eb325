/*
 * Holds sprites in a ScriptableObject asset, looked up by category and then by name. The asset is
 * loaded from Resources on the first access to self. Init then builds icon_all from the serialized
 * list, because Unity does not serialize the dictionary itself.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class SpriteDicItem
{
    public string cate_name;
    public UnityEngine.Sprite sp;
    public string name;
}
[CreateAssetMenu]
public class IconDic : ScriptableObject
{
    static IconDic _self;
    public static IconDic self
    {
        get
        {
            if (_self == null)
            {
                // If loading fails, null is returned and the next access tries again.
                _self = Resources.Load<IconDic>("IconDic");
                if (_self != null)
                    _self.Init();

                if (_self == null)
                {
                    Debug.Log("Icon dic can not load");
                }
            }
            return _self;
        }
    }

    void Init()
    {
        foreach (var item in serialized_items)
        {
            if (!icon_all.ContainsKey(item.cate_name))
            {
                icon_all.Add(item.cate_name, new Dictionary<string, Sprite>());
            }
            // Names must be unique within a category, because Dictionary.Add throws on a repeated
            // key.
            icon_all[item.cate_name].Add(item.name, item.sp);
        }
    }

    /// <summary>
    /// Returns null when either the category or the name is missing.
    /// </summary>
    public Sprite Get(string cate,string name)
    {
        if (!icon_all.ContainsKey(cate))
        {
            return null;
        }
        if (!icon_all[cate].ContainsKey(name))
        {
            return null;
        }
        return icon_all[cate][name];
    }

    public bool Has(string cate, string name)
    {
        if (!icon_all.ContainsKey(cate))
        {
            return false;
        }
        if (!icon_all[cate].ContainsKey(name))
        {
            return false;
        }
        return true;
    }

    [HideInInspector]
    public List<SpriteDicItem> serialized_items = new List<SpriteDicItem>();
    public Dictionary<string, Dictionary<string, Sprite>> icon_all = new Dictionary<string, Dictionary<string, Sprite>>();
    public int count;
}
