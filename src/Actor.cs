/*
 * Defines placeable map objects as ScriptableObject assets, each holding passability, size, shape,
 * flip and minimap settings plus a pool of sprites and prefabs. InitObjectList fills a static
 * registry keyed by asset name from the resource list. GenRandomObject picks one entry from the
 * combined pool, places it at a world position and attaches an Actor_Controller bound back to this
 * asset.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class Actor : ScriptableObject
{
    /// <summary>
    /// 开启后，将作为物件进入编辑器
    /// </summary>
    public bool object_enabled = true;
    public ACTOR_TYPE actor_type = ACTOR_TYPE.DECO;
    public string[] alter_names;
    public string category;

    [Header("通行设置")]
    public bool use_passable = false;
    public bool init_passable;
    public bool monster_passable = false;

    [Header("大小")]
    public int size_x = 1;
    public int size_y = 1;

    public string special_shape;

    [Header("反转设置")]
    public ActorFlipStrategy actor_flip;
    public string flipped_counterpart;

    [Header("小地图图标")]
    public bool use_minimap_icon;
    public string minimap_icon;

    [Header("内容")]
    public List<Sprite> sprites = new List<Sprite>();
    public List<GameObject> prefabs = new List<GameObject>();

    /// <summary>
    /// Prefers the sprite of the first prefab's child SpriteRenderer. The sprites list is read only
    /// when there are no prefabs, so a prefab without a SpriteRenderer yields null even if sprites
    /// exist.
    /// </summary>
    public Sprite GetToolIcon()
    {
        if (prefabs.Count > 0)
        {
            var src = prefabs[0].GetComponentInChildren<SpriteRenderer>();
            if (src)
                return src.sprite;
        }
        else if (sprites.Count > 0)
            return sprites[0];

        return null;
    }

    public GameObject GenRandomObject(Vector3 wpos)
    {
        // Indices cover sprites first, then prefabs, and the pool needs at least one entry.
        // Example: with 2 sprites and 3 prefabs, total is 5; rand 0 or 1 builds a bare
        // SpriteRenderer object, and rand 4 instantiates prefabs[2].
        int total = sprites.Count + prefabs.Count;
        int rand = Random.Range(0, total);
        GameObject res = null;
        if (rand < sprites.Count)
        {
            res = new GameObject(name);
            var sr = res.AddComponent<SpriteRenderer>();
            sr.sprite = sprites[rand];
            sr.sortingLayerName = "DECO";
        }
        else
        {
            res = GameObject.Instantiate(prefabs[rand - sprites.Count]);
        }
        // Position is set before the controller is attached because SetData reads
        // transform.position when it builds tiles and navmesh shapes.
        res.transform.position = wpos;
        var ctor = res.AddComponent<Actor_Controller>();
        ctor.SetData(this);

        return res;
    }

    public static Dictionary<string, Actor> dic_object = new Dictionary<string, Actor>();
    public static bool inited = false;

    public static void InitObjectList()
    {
        // Only the first call fills the registry.
        if (inited)
            return;

        inited = true;
        var list = ResourceObjList.GetList("ResListActor");
        foreach (Actor act in list.dic.Values)
        {
            // Disabled and unnamed assets are skipped. When a name repeats, the first asset
            // registered stays and the later one is only logged.
            if (!act.object_enabled || act.name == "")
                continue;
            if (dic_object.ContainsKey(act.name))
            {
                Debug.LogFormat("ERROR: {0} and {1} both uses code_name: {2}!", dic_object[act.name].name, act.name, act.name);
            }
            else
            {
                dic_object.Add(act.name, act);
            }
        }
    }
}
