/*
 * Editor-side wrappers that bind a placed scene object to the map design record it edits. Each
 * subclass Init casts the passed object, sets the editor state it belongs to, sets bound_size,
 * copies the local position into the record and only then calls the base Init, which sizes the
 * collider and selection box from bound_size. OnRepos overrides write the dragged position back
 * into the record, and per-frame Update methods redraw labels, radius rings and link lines from
 * it.
 */
using System.Collections.Generic;
using ChillyRoom.Common;
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// 关卡编辑器物体，便于落地
/// </summary>
public class ISLED_Obj : MonoBehaviour
{
    public TextMeshPro txt;
    public GameObject region_radius;

    [HideInInspector] public MapEd.ED_STATE map_state;
    [HideInInspector] public Vector2 bound_size;
    [HideInInspector] public GameObject select_indicator;
    [HideInInspector] public Vector3 tempPos;
    public SpriteRenderer sr;

    public virtual void Init(object obj)
    {
        // The collider added here makes the object hittable for selection; its size comes from
        // bound_size, which is still zero if a subclass calls this before setting it.
        var t = gameObject.AddComponent<BoxCollider2D>();
        t.size = bound_size;
        select_indicator = GameObject.Instantiate(MapEd.self.tp_obj_sel_box, this.transform);
        select_indicator.GetComponent<SpriteRenderer>().size = bound_size;
        // Order 200 draws the selection box above lower-ordered sprites in the same sorting layer.
        select_indicator.GetComponent<SpriteRenderer>().sortingOrder = 200;
    }

    /// <summary>
    /// 当这个物体被拖动的时候触发
    /// </summary>
    public virtual void OnRepos()
    {

    }

    public virtual void SetSelection(bool b)
    {
        select_indicator.SetActive(b);
    }
}

/// <summary>
/// 静态物体
/// </summary>
public class ISLED_Obj_Actor : ISLED_Obj
{
    public MapDesignActor mapdesign_actor;

    public override void Init(object obj)
    {
        mapdesign_actor = obj as MapDesignActor;
        if (mapdesign_actor == null)
        {
            Debug.LogError("Input is not MapDesignActor");
        }
        map_state = MapEd.ED_STATE.DECO;
        // Footprint size is looked up in the Actor table by the record's code_name.
        Actor role_info = Actor.dic_object[(mapdesign_actor as MapDesignActor).code_name];
        bound_size = new Vector2(role_info.size_x, role_info.size_y);
        (mapdesign_actor as MapDesignActor).pos = transform.localPosition;
        base.Init(obj);
    }

    public override void OnRepos()
    {
        base.OnRepos();
        mapdesign_actor.pos = transform.localPosition;
    }
}

/// <summary>
/// 动态物体：出生点+盒子
/// </summary>
public class ISLED_Obj_Point : ISLED_Obj
{

    public MapDesignPos mapdesign_point;
    public Material line_mat;
    public TextMeshPro txt_des; //用于展示注解的文本

    public override void Init(object obj)
    {
        mapdesign_point = obj as MapDesignPos;
        if (mapdesign_point == null)
        {
            Debug.LogError("Input is not MapDesignPos");
        }
        map_state = MapEd.ED_STATE.DATA;

        // Points use a fixed half-unit box rather than a table lookup.
        this.bound_size = Vector2.one * 0.5F;
        ((MapDesignPos)mapdesign_point).pos = (Vector2)transform.localPosition;

        base.Init(obj);
        // Called once here so icon, label and lines are right before the first frame.
        Update();
    }

    private void Update()
    {
        if (sr != null)
        {
            sr.sprite = IconDic.self.Get("maped", mapdesign_point.type.ToString());
        }

        if (mapdesign_point.type == MapEdPointType.COMMENT)
        {
            txt.gameObject.SetActive(false);
            txt_des.gameObject.SetActive(true);
            txt_des.text = ((MapDesignPos)mapdesign_point).name;
        }
        else
        {
            txt.gameObject.SetActive(true);
            txt_des.gameObject.SetActive(false);
            txt.text = ((MapDesignPos)mapdesign_point).name;
        }

        // Scales the marker with camera zoom: orthographic size 6 gives scale 1 and 12 gives 2,
        // keeping a similar screen size; past scale 5 (size above 30) the comment text is hidden.
        transform.localScale = Vector3.one * Camera.main.orthographicSize / 6; //根据相机比例调节大小
        if (transform.localScale.x > 5)
        {
            txt_des.gameObject.SetActive(false);
        }

        if (mapdesign_point.radius > 0)
        {
            region_radius.SetActive(true);
            // The ring is a child of this scaled object, so dividing by the marker scale keeps its
            // world scale at twice the radius; radius 3 at marker scale 2 gives local scale 3,
            // world 6.
            region_radius.transform.localScale = 2 * Vector3.one * mapdesign_point.radius / transform.localScale.x;
        }
        else
        {
            region_radius.SetActive(false);
        }

        //拿连线个数
        switch (mapdesign_point.type)
        {
            // Action points and comments draw no links; every other type draws one line per
            // next_pos entry, reusing renderers kept in lines and creating more when there are too
            // few.
            case MapEdPointType.ACTIONPOINT:
            case MapEdPointType.COMMENT:
                break;
            default:
                List<MapDesignPos> next_pos_2 = mapdesign_point.next_pos;
                int i = 0;
                for (; i < next_pos_2.Count; ++i)
                {
                    if (i >= lines.Count)
                    {
                        GameObject line = new GameObject();
                        line.transform.SetParent(this.transform);
                        line.transform.localPosition = Vector3.zero;
                        line.name = "LineObject";
                        lines.Add(line.AddComponent<LineRenderer>());
                        lines[i].textureMode = LineTextureMode.Tile;
                        lines[i].material = line_mat;
                        lines[i].sortingOrder = -1;
                    }

                    lines[i].positionCount = 2;

                    Vector3[] line_pos = new Vector3[2] { mapdesign_point.pos, next_pos_2[i].pos };
                    lines[i].SetPositions(line_pos);

                    Vector2 txt_offset = new Vector2(2 - Vector2.Distance(mapdesign_point.pos, next_pos_2[i].pos), 0);
                    // Reading material gives this renderer its own material instance, so the
                    // offset is per line; a link of length 5 gets offset -3.
                    lines[i].material.mainTextureOffset = txt_offset;

                    // A link whose target also lists this point back is drawn magenta as two-way,
                    // others white.
                    if (next_pos_2[i].next_pos.Contains(mapdesign_point))
                    {
                        //双向箭头
                        lines[i].startColor = Color.magenta;
                        lines[i].endColor = Color.magenta;
                    }
                    else
                    {
                        lines[i].startColor = Color.white;
                        lines[i].endColor = Color.white;
                    }

                }
                // Surplus renderers left from a frame with more links are destroyed from the end
                // of the list.
                for (; i < lines.Count; i++)
                {
                    Destroy(lines[lines.Count - 1].gameObject);
                    lines.RemoveAt(lines.Count - 1);
                }
                break;
        }

        // While a screenshot is taken, label and ring are cleared and scale reset to 1, overriding
        // the zoom scaling above.
        if (MapEd.self.IS_CAPTURING_SCREENSHOT)
        {
            txt.text = "";
            region_radius.SetActive(false);
            transform.localScale = Vector3.one;
        }
    }

    List<LineRenderer> lines = new List<LineRenderer>();

    public override void OnRepos()
    {
        base.OnRepos();
        mapdesign_point.pos = transform.localPosition;
    }

}

/// <summary>
/// 单位
/// </summary>
public class ISLED_Obj_Unit : ISLED_Obj
{
    public UnitAni ani;
    public MapDesignUnit mapdesign_unit;
    public override void Init(object obj)
    {
        mapdesign_unit = obj as MapDesignUnit;
        if (mapdesign_unit == null)
        {
            Debug.LogError("Input is not MapdesignUnit");
        }
        GlobalSD.self.Touch();
        map_state = MapEd.ED_STATE.UNIT;
        // Box side is the unit table's bd_size, but never below 1.
        bound_size = Vector2.one * Mathf.Max(1, SDBase<SD_UNIT>.dic[mapdesign_unit.sd_name].bd_size);
        mapdesign_unit.wpos = transform.localPosition;

        region_radius.gameObject.SetActive(false);

        //sr设置成隐藏
        sr.enabled = false;
        //加载动画
        SD_UNIT ref_sd = SDBase<SD_UNIT>.dic[mapdesign_unit.sd_name];
        string path = ref_sd.model;
        // Model path resolves in steps: the raw model name, replaced by the SD_Model entry's
        // model_path when one exists, then by model_path_2 when the resource manager has no
        // animation for that path.
        if (SDBase<SD_Model>.Has(ref_sd.model, false))
        {
            SD_Model sdModel = SDBase<SD_Model>.dic[ref_sd.model];
            path = sdModel.model_path;
            if (!SingletonCMN<UnitResManager>.self.HasAni(path))
            {
                path = sdModel.model_path_2;
            }
        }

        ani = SingletonCMN<UnitResManager>.self.SpawnAniDirectly(path, ref_sd.model_scale);
        // Passing false keeps the spawned model's local transform values rather than its world
        // pose.
        ani.transform.SetParent(this.transform, false);

        if (ani.animator != null)
        {
            // Each parameter is set only when the animator declares it, so models lacking one are
            // left alone.
            if (ani.hasParameter("general_speed")) ani.animator.SetFloat("general_speed", 1);
            if (ani.hasParameter("attack_speed")) ani.animator.SetFloat("attack_speed", 1);
            if (ani.hasParameter("move_speed")) ani.animator.SetFloat("move_speed", ref_sd.mov_speed);
            if (ani.hasParameter("facing")) ani.animator.SetFloat("facing", 0.333f);
            if (ani.hasParameter("facing_atk")) ani.animator.SetFloat("facing_atk", 0.333f);
        }
        base.Init(obj);
    }

    public override void OnRepos()
    {
        base.OnRepos();
        mapdesign_unit.wpos = transform.localPosition;
    }


    private void Update()
    {
        // Label is rebuilt every frame: table name only when the sprite is empty, then the group
        // name, blue for the player side and red otherwise.
        txt.text = "";

        if (sr.sprite == null)
        {
            txt.text += mapdesign_unit.sd_name;
        }
        if(mapdesign_unit.group != null)
        {
            txt.text += mapdesign_unit.group.name;
        }

        txt.color = mapdesign_unit.fraction == Fraction.PLAYER ? Color.blue : Color.red;

        if (MapEd.self.IS_CAPTURING_SCREENSHOT)
        {
            txt.text = "";
        }

    }

}

/// <summary>
/// 单位组
/// </summary>
public class ISLED_Obj_UnitGroup : ISLED_Obj
{
    public MapDesignUnitGroup design_unitgroup;
    public override void Init(object obj)
    {
        design_unitgroup = obj as MapDesignUnitGroup;
        if (design_unitgroup == null)
        {
            Debug.LogError("Input is not MapDesignUnitGroup");
        }
        map_state = MapEd.ED_STATE.UNIT;
        bound_size = Vector2.one;
        design_unitgroup.wpos = transform.localPosition;
        base.Init(obj);
    }

    public override void OnRepos()
    {
        base.OnRepos();
        // Dragging a group moves its members by the same delta; moving from (1,1) to (3,2) adds
        // (2,1) to each unit's wpos.
        Vector2 offset = transform.localPosition - (Vector3)design_unitgroup.wpos;
        design_unitgroup.wpos = transform.localPosition;
        foreach (var item in design_unitgroup.units)
        {
            item.wpos += offset;
        }
    }

    private void Update()
    {
        if (design_unitgroup.radius > 0)
        {
            region_radius.SetActive(true);
            // Unlike points, no division by own scale here, so the local scale is just twice the
            // radius.
            region_radius.transform.localScale = Vector3.one * design_unitgroup.radius * 2;
        }
        else
        {
            region_radius.SetActive(false);
        }

        txt.text = design_unitgroup.name;
        txt.color = design_unitgroup.fraction == Fraction.PLAYER ? Color.blue : Color.red;
    }
}
