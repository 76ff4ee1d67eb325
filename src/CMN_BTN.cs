/*
 * Base for buttons that hold one of three kinds of data and can be dragged onto one another.
 * SetData chooses the slot and data_type from the runtime type of the object, and hasData checks
 * only the slot data_type names. With use_drag on and data present, OnBeginDrag clones the button
 * under dragger_con, OnDrag keeps the clone under the pointer, and OnEndDrag raises Event_EndDrag
 * and destroys it; the button released over raises Event_DropInto with the dragged button and
 * itself.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class CMN_BTN : SelectableButton
{
    /// <summary>
    /// Instantiates the named Resources prefab under parent, activates it and returns its
    /// component, which is null if the prefab lacks that component.
    /// </summary>
    public static CMD_BTN CreatBtn_CMD(Transform parent)
    {
        var btn = GameObject.Instantiate(Resources.Load<GameObject>("CMD_BTN"), parent);
        btn.SetActive(true);
        var cmn_cmd = btn.GetComponent<CMD_BTN>();
        return cmn_cmd;
    }


    public static STG_CMD_BTN CreatBtn_STG_CMD(Transform parent)
    {
        var btn = GameObject.Instantiate(Resources.Load<GameObject>("STG_CMD_BTN"), parent);
        btn.SetActive(true);
        var cmd = btn.GetComponent<STG_CMD_BTN>();
        return cmd;
    }
    
    // 数据类型，（EQ是杀伤指令，SD是控制指令，ITEM是一般物品）
    public enum DataType
    {
        EQ = 0,
        SD = 1,
        ITEM = 2,
    }

    #region Data

    /// <summary>
    /// Decides which of the three slots counts; SetData with non-null data fills one slot and
    /// leaves the others as they were.
    /// </summary>
    [HideInInspector] public DataType data_type;
    [HideInInspector] public EqCmd data_cmd;
    [HideInInspector] public SD_Cmd data_sdcmd;
    [HideInInspector] public Item data_item;

    public System.Action<CMN_BTN> Event_Select;
    public System.Action Event_StartDrag;

    public System.Action<PointerEventData> Event_OnDrag;
    public System.Action<PointerEventData> Event_EndDrag;
    //拖拽放下到某某上
    public System.Action<CMN_BTN, CMN_BTN> Event_DropInto;


    //界面的初始倍率
    public float base_scale = 1f;

    #endregion

    public bool hasData()
    {
        switch (data_type)
        {
            case DataType.EQ:
                return data_cmd != null;
            case DataType.SD:
                return data_sdcmd != null;
            case DataType.ITEM:
                return data_item != null;
        }

        return false;
    }

    public virtual void Render()
    {
    }

    /// <summary>
    /// Null data clears all three slots and, when t is one of the three types, sets data_type so
    /// the button keeps its kind while empty: SetData(null, typeof(SD_Cmd)) leaves data_type SD and
    /// hasData false. A non-null object of another type changes nothing.
    /// </summary>
    public void SetData(object data, Type t = null)
    {
        if (data != null)
        {
            if (data is EqCmd)
            {
                data_type = DataType.EQ;
                data_cmd = (EqCmd) data;
                return;
            }
            else if(data is SD_Cmd)
            {
                data_type = DataType.SD;
                data_sdcmd = (SD_Cmd) data;
                return;
            }
            else if (data is Item)
            {
                data_type = DataType.ITEM;
                data_item = (Item) data;
                return;
            }
        }
        else
        {
            data_cmd = null;
            data_item = null;
            data_sdcmd = null;
            if (t != null)
            {
                if (t == typeof(EqCmd))
                {
                    data_type = DataType.EQ;
                    return;
                }
                else if(t == typeof(SD_Cmd))
                {
                    data_type = DataType.SD;
                    return;
                }
                else if (t == typeof(Item))
                {
                    data_type = DataType.ITEM;
                }
            }
        }
    }

    public void SetDataType(DataType dt)
    {
        data_type = dt;
    }

    public void SetBaseScale(float v)
    {
        base_scale = v;
        this.transform.localScale = Vector3.one * base_scale;
    }

    public virtual void SetRaycastTarget(bool value)
    {
        this.GetComponentInChildren<UnityEngine.UI.Button>(true).enabled = value;
    }

    public virtual GameObject CreateDragger()
    {
        var goS = GameObject.Instantiate(gameObject, dragger_con);
        goS.name = goS.name + "DRAGGER";
        var cmn = goS.GetComponent<CMN_BTN>();

        // The data matching data_type is passed to the clone.
        cmn.SetData(data_type == DataType.EQ ? (object) data_cmd
            : data_type == DataType.SD ? (object) data_sdcmd : data_item);
        // The clone gets the data of the current kind, is redrawn from it, stops taking raycasts
        // so the pointer reaches what lies beneath, and is kept out of any parent layout group.
        cmn.Render();
        cmn.SetRaycastTarget(false);
        cmn.gameObject.AddComponent<LayoutElement>().ignoreLayout = true;
        var rt = cmn.GetComponent<RectTransform>();
        rt.SetAnchorDirect(AnchorPresets.BottomLeft);
        return goS;
    }

    [HideInInspector] public GameObject dragger;
    [HideInInspector] public Transform dragger_con;


    [HideInInspector] private Vector2 drag_star_mp;

    private CanvasScaler cs;

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        if (hasData() == false)
        {
            return;
        }

        if (this.use_drag && hasData())
        {
            //拖行计算
            DoBeginDrag();


            // The CanvasScaler is looked up once, on the first drag, and reused.
            if (cs == null)
            {
                cs = GetComponentInParent<CanvasScaler>();
            }
            
            // Converts screen pixels to reference-resolution units by height: reference height
            // 1080 on a 2160-pixel screen gives 0.5, so mouse (800, 600) is stored as (400, 300).
            var rate = cs.referenceResolution.y / Screen.height;
            drag_star_mp = new Vector2(Input.mousePosition.x * rate, Input.mousePosition.y * rate);
            dragger = CreateDragger();
            
            if (dragger)
            {
                dragger.transform.position = this.transform.position;
            }
        }
    }

    public virtual void DoBeginDrag()
    {
        Event_StartDrag?.Invoke();
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        if (hasData() == false)
        {
            return;
        }

        if (!use_drag)
        {
            return;
        }

        Event_OnDrag?.Invoke(eventData);


        {
            //按钮是否应该闪动这件事情，移动到界面控制的地方进行
            if (dragger && dragging)
            {
                Vector3 world_pos = Vector3.zero;
                // Projects the mouse onto the plane of the clone's RectTransform through
                // Camera.main; if that fails the clone keeps its last position.
                if (RectTransformUtility.ScreenPointToWorldPointInRectangle(dragger.GetComponent<RectTransform>(),
                    Input.mousePosition, Camera.main,
                    out world_pos))
                {
                    dragger.transform.position = world_pos;
                }
            }
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        if (hasData() == false)
        {
            return;
        }

        //如果关闭了 拖拽功能，那么抛弃 能力
        if (!use_drag)
        {
            return;
        }

        // Listeners hear of the drag end before the clone is destroyed; dragger keeps the
        // destroyed object, which Unity's null check then treats as false.
        Event_EndDrag?.Invoke(eventData);
        if (dragger)
        {
            Destroy(dragger.gameObject);
        }
    }

    public override void OnDrop(PointerEventData data)
    {
        base.OnDrop(data);
        if (!use_drag)
        {
            return;
        }

        // pointerDrag is the object the drag began on; the drop counts only if it is a CMN_BTN
        // with use_drag on, as this button must be.
        var cmn = data.pointerDrag.GetComponent<CMN_BTN>();
        if (cmn && cmn.use_drag)
        {
            Event_DropInto?.Invoke(cmn, this);
        }
    }
}
