/*
 * Shows equipment commands in a pool of drag-enabled CMD_BTN buttons. It hides every button first,
 * then activates one per command, plus empty ones to fill at least four slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_CMD_BTN_LIST : MonoBehaviour
{
    public List<CMN_BTN> btns = new List<CMN_BTN>();//drag会直接操纵到

    public Transform drager_con;

    public System.Action<CMN_BTN> SelectBtn;
    public System.Action OnDragStart;
    public System.Action<PointerEventData> OnDragEnd;
    /// <summary>
    /// btn = eventdata.pointerDrag.gameObject.GetComponent<CMD_BTN>()要求一定是cmd_btn
    /// </summary>
    public System.Action<PointerEventData> OnDrag;
    /// <summary>
    /// 拖拽之间的扭动，暂时没用
    /// </summary>
    public System.Action<CMN_BTN, CMN_BTN> OnDropInto;


    public void RenderCMDs(List<EqCmd> cmds)
    {
        foreach (var b in btns)
        {
            b.gameObject.SetActive(false);
        }

        int i = 0;
        foreach (var c in cmds)
        {
            var btn = AcquireBtn(i);
            btn.SetData(c);
            (btn as CMD_BTN).render_sub_as_connection = false;
            btn.Render();
            i++;
        }
        // Padding buttons keep the render_sub_as_connection value they last had, which is true
        // when freshly created.
        for (int j=i; j<4; j++)
        {
            var btn = AcquireBtn(j);
            btn.SetData(null);
            btn.Render();
        }
    }

    /// <summary>
    /// The list's delegates are added when a button is created, using their values at that moment,
    /// so later assignments to SelectBtn or the drag callbacks do not reach existing buttons.
    /// </summary>
    CMN_BTN AcquireBtn(int ind)
    {
        if (btns.Count <= ind)
        {
            var btn = CMN_BTN.CreatBtn_CMD(transform);
            btns.Add(btn);

            btn.SetBaseScale(1);

            (btn as CMD_BTN).render_sub_as_connection = true;
            btn.Event_Select += SelectBtn;
            btn.use_drag = true;
            btn.Event_StartDrag += OnDragStart;
            btn.Event_EndDrag += OnDragEnd;
            btn.Event_OnDrag += OnDrag;
            btn.Event_DropInto += OnDropInto;

            btn.dragger_con = drager_con; 
        }
        btns[ind].gameObject.SetActive(true);
        return btns[ind];
    }
}
