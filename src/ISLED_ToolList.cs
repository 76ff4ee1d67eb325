/*
 * Builds the map editor's tool palette as a grid of buttons cloned from templates, one button per
 * tool in MapEd.self.tools, and drives the category drop-down that filters the grid. Render
 * rebuilds the full list, collects the category names into catas and wires the drop-down to
 * RenderByCate, so Render must run before any filtered view. Both paths add blank cells whenever
 * the category changes, so each category starts a new row of three. Clear destroys every spawned
 * cell, and UpdateSelectTool moves the highlight on the existing buttons without rebuilding them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ISLED_ToolList : MonoBehaviour
{
    /// <summary>
    /// Holds every spawned cell, blank padding included, so Clear can destroy them all.
    /// </summary>
    List<GameObject> tools = new List<GameObject>(); //工具实例
    /// <summary>
    /// Holds only real tool buttons, which UpdateSelectTool walks to move the highlight.
    /// </summary>
    List<ISL_ToolButton> tool_btns = new List<ISL_ToolButton>();
    public GameObject tp_tool; //物件工具模板
    public GameObject tp_sep; //分割线模板
    public GameObject tp_empty; //空白填补

    public void Render(bool soft = false)
    {
        // The templates are hidden so that only their clones appear in the grid.
        tp_tool.gameObject.SetActive(false);
        tp_sep.gameObject.SetActive(false);
        tp_empty.gameObject.SetActive(false);
        Clear();

        // catas is rebuilt on each call: "ALL" first, then each non-empty category in first-seen
        // order, then "OTHER" at the end.
        catas.Clear();
        catas.Add("ALL");

        int i = 0;
        string lastcate = "";
        foreach (ISLED_Tool tl in MapEd.self.tools)

        {
            if(tl.cata != lastcate)
            {
                if(!string.IsNullOrEmpty(tl.cata) && !catas.Contains(tl.cata))
                {
                    catas.Add(tl.cata);
                }
                // No padding is added before the first tool, or after a tool with an empty
                // category, because lastcate is "" in both cases.
                if(lastcate != "")
                {
                    //换类型后添加空白补全格子
                    int v = (i - 1) % 3;
                    // i counts the cells placed so far, v is the column of the last cell, and left
                    // is the number of cells that finish its row. For example, i = 4 gives v = 0
                    // and left = 2, so i reaches 6 and the next category starts a fresh row; i = 6
                    // gives left = 0.
                    int left = 2 - v;
                    for (int j = 0; j < left; ++j)
                    {
                        GameObject empty = GameObject.Instantiate(tp_empty, transform);
                        empty.SetActive(true);
                        tools.Add(empty);
                        i++;
                    }
                }
            }
            lastcate = tl.cata;

            GameObject go = GameObject.Instantiate(tp_tool, transform);
            go.SetActive(true);
            ISL_ToolButton btn = go.GetComponent<ISL_ToolButton>();
            btn.data = tl;
            tools.Add(go);
            tool_btns.Add(btn);
            
            // The button of the current tool starts highlighted.
            if (MapEd.self.cur_tool == tl)
            {
                btn.SetSelect(true);
            }
            else
            {
                btn.SetSelect(false);
            }
            // The icon is chosen in this order: the sprite, then the raw texture, then the display
            // name as text.
            if (tl.tool_icon != null)
            {
                btn.SetImg(tl.tool_icon);
            }
            else if (tl.tool_tex != null)
            {
                btn.SetRaw(tl.tool_tex);
            }
            else
            {
                btn.SetText(tl.display_name);
            }
            ++i;
        }
        catas.Add("OTHER");

        // A soft render keeps the current scroll position; otherwise the view scrolls back to the
        // top.
        if (!soft)
        {
            StartCoroutine(proc_Set());
        }

        MapEd.self.cate_drop_down.ClearOptions();
        MapEd.self.cate_drop_down.AddOptions(catas);
        // Listeners are removed first so that repeated renders don't stack RenderByCate callbacks.
        MapEd.self.cate_drop_down.onValueChanged.RemoveAllListeners();
        MapEd.self.cate_drop_down.onValueChanged.AddListener(RenderByCate);
        // Restores the saved category. Unity's Dropdown fires onValueChanged when the assigned
        // value differs from the current one, which re-renders the grid through RenderByCate.
        MapEd.self.cate_drop_down.value = MapEd.self.GetTempCate();
    }

    List<string> catas = new List<string>();
    /// <summary>
    /// Shows only the tools in catas[cate_index]: "ALL" keeps every tool and "OTHER" keeps tools
    /// with no category. cate_index must fall within the catas built by the last Render.
    /// </summary>
    public void RenderByCate(int cate_index)
    {
        Clear();
        MapEd.self.SetCurStateCate(cate_index);
        int i = 0;
        string lastcate = "";
        foreach (ISLED_Tool tl in MapEd.self.tools)
        {
            if(catas[cate_index] == "OTHER")
            {
                if (!string.IsNullOrEmpty(tl.cata))
                {
                    continue;
                }
            }
            else
            {
                if (catas[cate_index] != "ALL" && tl.cata != catas[cate_index])
                {
                    continue;
                }
            }

            if (tl.cata != lastcate)
            {
                if(lastcate != "")
                {
                    //换类型后添加空白补全格子
                    int v = (i - 1) % 3;
                    int left = 2 - v;
                    for (int j = 0; j < left; ++j)
                    {
                        GameObject empty = GameObject.Instantiate(tp_empty, transform);
                        empty.SetActive(true);
                        tools.Add(empty);
                        i++;
                    }
                }
            }
            lastcate = tl.cata;
            GameObject go = GameObject.Instantiate(tp_tool, transform);
            go.SetActive(true);
            ISL_ToolButton btn = go.GetComponent<ISL_ToolButton>();
            btn.data = tl;
            tools.Add(go);
            tool_btns.Add(btn);
            if (MapEd.self.cur_tool == tl)
            {
                btn.SetSelect(true);
            }
            else
            {
                btn.SetSelect(false);
            }
            if (tl.tool_icon != null)
            {
                btn.SetImg(tl.tool_icon);
            }
            else if (tl.tool_tex != null)
            {
                btn.SetRaw(tl.tool_tex);
            }
            else
            {
                btn.SetText(tl.display_name);
            }
            ++i;
        }
        // Unlike Render, this method always resets the scroll position.
        StartCoroutine(proc_Set());
    }

    public void Clear()
    {
        // Destroy takes effect at the end of the frame, but the lists are emptied at once, so new
        // cells never mix with old ones in them.
        foreach (GameObject tool in tools)
        {
            Destroy(tool);
        }
        tools.Clear();
        tool_btns.Clear();
    }


    private IEnumerator proc_Set()//协程，协助调整滑块至最上方,相应pos=0
    {
        //等待一帧开始
        yield return new WaitForEndOfFrame();
        // Waiting until the end of the frame lets the layout include the new cells before the
        // position is set; 1 is the top of a vertical ScrollRect.
        MapEd.self.ui.scrollView.verticalNormalizedPosition = 1f;
    }

    public void UpdateSelectTool()
    {
        foreach(var v in tool_btns)
        {
            if(v.data == MapEd.self.cur_tool)
            {
                v.SetSelect(true);
            }
            else
            {
                v.SetSelect(false);
            }
        }
    }

}
