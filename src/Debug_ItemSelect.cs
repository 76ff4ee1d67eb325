/*
 * Shows a paged grid of command entries for a debug picker and forwards the picked SD_Cmd to
 * cb_eq. ShowEq lists every SD_Cmd, while ShowItem keeps only those with po_uses set. Both reset
 * to page 0, compute page_max and call RenderPage. RenderPage rebuilds per_page slots from the
 * template tp each time, and the left and right buttons keep page within 0 to page_max-1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

public class Debug_ItemSelect : MonoBehaviour
{
    enum ItemType
    {
        CMD,
        MOD,
    }

    public GameObject tp;

    public List<GameObject> cache = new List<GameObject>();
    public int per_page = 12;

    public int page;
    public int page_max = 1;

    public Action<SD_Cmd> cb_eq;

    List<SD_Cmd> total_eq = new List<SD_Cmd>();
    ItemType item_type;

    public void ShowEq()
    {
        gameObject.SetActive(true);
        total_eq.Clear();

        foreach (SD_Cmd sd in SDBase<SD_Cmd>.dic.Values)
        {
            total_eq.Add(sd);
        }

        page = 0;
        // Rounds up so that a partial last page counts: 25 entries at 12 per page give 3 pages.
        // The Max on the next line keeps page_max at 1 or more when the list is empty.
        page_max = Mathf.CeilToInt((float) total_eq.Count / (float) per_page);
        page_max = Mathf.Max(1, page_max);
        item_type = ItemType.CMD;
        RenderPage();
    }

    public void ShowItem()
    {
        gameObject.SetActive(true);
        total_eq.Clear();
        foreach (SD_Cmd sd in SDBase<SD_Cmd>.dic.Values)
        {
            if (sd.po_uses != null)
                total_eq.Add(sd);
        }

        page = 0;
        page_max = Mathf.CeilToInt((float) total_eq.Count / (float) per_page);
        page_max = Mathf.Max(1, page_max);
        item_type = ItemType.CMD;
        RenderPage();
    }

    public void RenderPage()
    {
        //clear
        foreach (GameObject go in cache)
        {
            // Every slot object from the previous page is destroyed, so nothing from earlier
            // renders remains.
            Destroy(go);
        }

        cache.Clear();

        for (int i = 0; i < per_page; i++)
        {
            // Maps the slot to the flat list: on page 2 with 12 per page, slot 0 is entry 24.
            int item_ind = i + page * per_page;

            GameObject go = Instantiate(tp, this.transform);
            go.SetActive(true);
            cache.Add(go);

            // Slots past the end of the list are still created, so the grid always holds per_page
            // slots, with the trailing ones left blank.
            if (total_eq.Count <= item_ind)
                continue;

            Debug_ItemSelectItem dbitem = go.GetComponent<Debug_ItemSelectItem>();

            if (item_type == ItemType.CMD)
            {
                if (total_eq.Count > item_ind)
                {
                    dbitem.Render_Eq(total_eq[item_ind]);
                    // The current cb_eq is copied into each item at render time, so a later change
                    // to cb_eq only reaches items from the next render.
                    dbitem.cb_select_eq = cb_eq;
                }
            }
        }
    }

    public void OnBtn_Left()
    {
        if (page > 0)
        {
            page--;
            RenderPage();
        }
    }

    public void OnBtn_Right()
    {
        if (page < page_max - 1)
        {
            page++;
            RenderPage();
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
