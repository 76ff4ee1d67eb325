/*
 * Heads-up display for the island map editor that polls MapEd's shared instance each frame. Update
 * refreshes the file name, state buttons, tool name and point counts; FixedUpdate moves the
 * tooltip to the mouse; the CLK_ handlers forward clicks to MapEd.SwitchState, and the bottom bar
 * is rebuilt by calling ClearBottomBtn before a series of AddBottonBtn calls.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IslandEdUI : MonoBehaviour
{
    public Vector2 REF_RESOLUTION = new Vector2(1920, 1080);

    public Text txt_fileName;
    public ISLED_StateBtn[] stateBtns;
    public ScrollRect scrollView;
    public Sprite tex_selector;

    public RectTransform tool_tip;
    public Text tool_tip_tex;
    public Text txt_tool_name;

    public Text txt_bottom_stat;

    public ISLED_MAP_INFO pop_mapInfo;

    public UI_MapEd_CmnBtn temp_bottom_btn;
    List<UI_MapEd_CmnBtn> bottom_btns = new List<UI_MapEd_CmnBtn>();


    private void Update()
    {
        if (MapEd.self.file_state == MapEd.FILE_STATUS.NEW)
        {
            txt_fileName.text = "NEW*";
        }
        else
        {
            txt_fileName.text = MapEd.self.cur_file_name;
        }

        for (int i = 0; i < stateBtns.Length; i++)
        {
            // Button i is lit when the editor state's integer value equals i, so stateBtns must be
            // ordered like the ED_STATE values.
            stateBtns[i].SetState((int)MapEd.self.ed_state == i);
        }

        if (MapEd.self.cur_tool != null)
        {
            txt_tool_name.text = MapEd.self.cur_tool.display_name;
        }

        int node_cnt = 0;
        int box_cnt = 0;

        // Action points count as boxes and every other point type as nodes.
        foreach (var item in MapEd.self.cur_mapDesign.points)
        {
            if (item.type == MapEdPointType.ACTIONPOINT)
            {
                box_cnt++;
            }
            else
            {
                node_cnt++;
            }
        }

        txt_bottom_stat.text = string.Format("Node: {0} Box: {1}", node_cnt, box_cnt);
    }

    private void FixedUpdate()
    {
        Vector3 mousePos = Input.mousePosition; //获取鼠标位置
        mousePos.z = 10;//确定z
        // Subtracting the camera position gives the mouse offset from the screen centre in world
        // units.
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(mousePos) - Camera.main.transform.position;
        // World units per pixel of a 1080-high reference canvas: orthographic size 5 gives
        // 10/1080, so a 1 unit offset becomes about 108 anchored pixels.
        float convertRatio = Camera.main.orthographicSize * 2 / 1080;
        Vector2 tooltipPos = new Vector2(worldPos.x / convertRatio, worldPos.y / convertRatio);
        tool_tip.anchoredPosition = tooltipPos;
    }

    public void CLK_TERRAIN()
    {
        MapEd.self.SwitchState(MapEd.ED_STATE.TERRAIN);
    }

    public void CLK_DECO()
    {
        MapEd.self.SwitchState(MapEd.ED_STATE.DECO);
    }

    public void CLK_UNIT()
    {
        MapEd.self.SwitchState(MapEd.ED_STATE.UNIT);
    }

    public void CLK_DATA()
    {
        MapEd.self.SwitchState(MapEd.ED_STATE.DATA);
    }

    public void CLK_COLOR()
    {
        MapEd.self.SwitchState(MapEd.ED_STATE.COLOR);
    }

    /// <summary>
    /// 展示tooltip
    /// </summary>
    /// <param name="content"></param>
    public void ShowToolTip(string content)
    {
        tool_tip.gameObject.SetActive(true);
        tool_tip_tex.text = content;
    }

    /// <summary>
    /// 悬浮窗口消失
    /// </summary>
    public void HideTooltip()
    {
        tool_tip.gameObject.SetActive(false);
    }


    /// <summary>
    /// 添加时需要先清除一遍
    /// </summary>
    public void ClearBottomBtn()
    {
        foreach (var item in bottom_btns)
        {
            Destroy(item.gameObject);
        }
        bottom_btns.Clear();
    }

    /// <summary>
    /// 添加底部的按钮，按照排序
    /// </summary>
    public UI_MapEd_CmnBtn AddBottonBtn(string name, Action cb)
    {
        // Copies are parented beside the template and activated, so the template itself can stay
        // inactive.
        GameObject new_obj = GameObject.Instantiate(temp_bottom_btn.gameObject, temp_bottom_btn.transform.parent);
        new_obj.SetActive(true);
        UI_MapEd_CmnBtn new_btn = new_obj.GetComponent<UI_MapEd_CmnBtn>();
        new_btn.SetNameAndCB(name, cb);
        bottom_btns.Add(new_btn); //假设按照推入顺序排列
        return new_btn;
    }
}
