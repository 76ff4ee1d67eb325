/*
 * Keeps a growing pool of buttons under this transform and fills one page of a list into them.
 * Buttons are created only when the pool is too short; the rest are reused by position. The button
 * kind comes from btn_type, and CARGO_COMPLEX rebuilds the whole pool on every call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UI_BTN_LIST : MonoBehaviour
{

    public BTN_TYPE btn_type = BTN_TYPE.CMD_BTN;
    [HideInInspector] public List<CMN_BTN> btns = new List<CMN_BTN>();

    [HideInInspector] public int page_num = 8;
    [HideInInspector] public bool fixed_num;
    [HideInInspector] public int cur_page = 0;


    CMN_BTN CreateBtn(object o, Action<CMN_BTN> onCreate = null)
    {
        // This default factory covers CMD_BTN, MOD_BTN and non-Item cargo entries; only STG_CMD
        // switches to the stage factory.
        Func<Transform, CMN_BTN> create = CMN_BTN.CreatBtn_CMD;
        switch (btn_type)
        {
            case BTN_TYPE.STG_CMD:
                create = CMN_BTN.CreatBtn_STG_CMD;
                break;
            case BTN_TYPE.CMD_BTN:
                create = CMN_BTN.CreatBtn_CMD;
                break;
            case BTN_TYPE.CARGO_COMPLEX:
                if (o as Item != null)
                    create = CMN_BTN.CreatBtn_CMD;
                break;
        }

        var btn = create(transform);
        btn.gameObject.name = "BTN_" + UnityEngine.Random.Range(0, 9999);

        onCreate?.Invoke(btn);

        btns.Add(btn);
        return btn;
    }

    public void ClearBtns()
    {
        foreach(var b in btns)
        {
            Destroy(b.gameObject);
        }
        btns.Clear();
    }

    public void CreateList<D>(List<D> list, Action<CMN_BTN> onCreate = null, Action<CMN_BTN> onRender = null) where D : class
    {
        // Without fixed_num, the count is everything from the page start onward and is not capped
        // at page_num. With 20 items and page_num 8, cur_page 2 gives 4, while cur_page 0 gives
        // 20. With fixed_num the count is page_num, and slots past the list get null data. Pooled
        // buttons beyond the count stay as they were.
        int create_count = Mathf.Max(list.Count - cur_page * page_num, 0);
        if (fixed_num)
        {
            create_count = page_num;
        }

        if(btn_type== BTN_TYPE.CARGO_COMPLEX)
        {
            ClearBtns();
        }
        for (int i = 0; i < create_count; i++)
        {
            int ind = cur_page * page_num + i;

            object o = null;
            if (ind < list.Count)
            {
                o = list[ind] as object;
            }

            CMN_BTN btn = null;
            if (btns.Count <= i)
            {
                btn = CreateBtn(o, onCreate);
            }
            else
            {
                btn = btns[i];
            }

            if (fixed_num && ind >= list.Count)
            {
                btn.SetData(null, typeof(D));
            }
            else
            {
                btn.SetData(list[ind] as object, typeof(D));
            }
            btn.Render();

            onRender?.Invoke(btn);
        }
    }


    public enum BTN_TYPE
    {
        CMD_BTN,//科技，储存区
        MOD_BTN,
        STG_CMD,//重箱厂指令板
        CARGO_COMPLEX,//复合体
    }
}
