/*
 * Draws a command button from whichever data slot the base class holds and reports presses to its
 * owner. Render clears the renderer and stops if hasData fails, then picks by data_type: EQ data
 * goes to RenderCMD, SD data to RenderSD, and an item goes either to RenderSD with the command it
 * carries or to its own sprite. Select and DeSelect redraw the background, a click plays a scale
 * effect and raises Event_Select, and a long press opens the shared command info popup.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using DG.Tweening;



public class CMD_BTN : CMN_BTN
{
    public UI_CMD_BTN_RENDER btn_renderer; //渲染器
    
    // Data 实际上是不管理的，在上级管理，主要是为了方便其他地方的调用，所以隐藏掉
    #region Data

    [HideInInspector]public bool renderUnlockedState; //渲染锁定状态
    [HideInInspector]public bool render_new_state; //显示New 的情况
    [HideInInspector]public bool render_sub_as_connection; //显示公式的时候将公式显示为＋

    #endregion

    public override void Awake()
    {
        base.Awake();
        btn_renderer.cmn_btn = this;
    }

    public override void Render()
    {
        base.Render();
        // Clears icon, number hint and switch look first, so nothing from earlier data stays on a
        // reused button when the new data shows less or nothing.
        RenderEmpty();
        if (hasData() == false)
        {
            return;
        }

        switch (data_type)
        {
            case DataType.EQ:
                //　杀伤指令,string 描述
                if (data_cmd != null)
                {
                    RenderCMD(data_cmd);
                }
                else
                {
                    RenderEmpty();
                }

                break;
            case DataType.SD:
                RenderSD(data_sdcmd);
                break;
            case DataType.ITEM:

                // Fixed-command items are drawn as the control command they carry, with its icon,
                // number hint and switch look; other items get only their sprite.
                if (data_item.res_type == Item.ResType.FIXED_CMD_ITEM)
                {
                    RenderSD(data_item.sd_cmd);
                }
                else
                {
                    Render(data_item.res_type);
                }

                break;
        }
    }

    //渲染 NEW TAG
    public void RenderNewState()
    {
    }



    // 渲染塞CMD
    protected void RenderCMD(EqCmd data)
    {
        if (data == null)
        {
            RenderEmpty();
            return;
        }

        btn_renderer.UpdateBG();
        var sp = data.sd.GetIconSp(data.icon_index);
        btn_renderer.SetIcon(sp); //把图标贴上去
        // Capacity wins over use count; with neither on, the number hint stays as RenderEmpty left
        // it.
        if (data.use_capacity)
        {
            string s_value = $"{data.capacity.GetDesText()}";
            btn_renderer.SetNumHintText(s_value); //填写数值

            btn_renderer.SetNumHintBar(0); //自身一定不会冲能
        }
        else if (data.use_use_times)
        {
            string s_value = $"{(int) data.use_times_manager.uses_left}";
            btn_renderer.SetNumHintText(s_value);
            btn_renderer.SetNumHintBar(0);
        }
        

    }

    // 渲染塞PUB_ITEM
    protected void Render(Item.ResType res_type)
    {
        btn_renderer.UpdateBG();
        btn_renderer.SetIcon(data_item.GetSp()); //把图标贴上去
        btn_renderer.SetIconFade(1);
    }

    public void RenderSD(SD_Cmd sd)
    {
        RenderEmpty();
        LightIcon();

        // 塞图片
        btn_renderer.UpdateBG();
        var sp = sd.GetIconSp(-1);
        btn_renderer.SetIcon(sp); //把图标贴上去
        if (render_new_state)
        {
            RenderNewState();
        }

        if (sd.use_capacity == true)
        {
            // Shows the "max" entry of po_capacity, 0 when absent, and clamps negatives to 0: -3
            // shows "0", 5 shows "5".
            float current_volume = sd.po_capacity.GetAsFloat("max", 0);
            current_volume = current_volume > 0 ? current_volume : 0;

            btn_renderer.SetNumHintText(current_volume.ToString());

            btn_renderer.SetNumHintBar(0);
        }
        else if ((sd.use_use_times))
        {
            btn_renderer.SetNumHintText(((int)sd.uses).ToString());
            btn_renderer.SetNumHintBar(0);
        }   

        // Non-switch commands are set off explicitly, so a button reused after a switch command
        // loses the switch look.
        if (sd.type == CmdBaseType.SW)
        {
            btn_renderer.SetAsSwitch();
        }
        else
        {
            btn_renderer.SetSwitchOff();
        }
    }

    public void LightIcon()
    {
        btn_renderer.main_icon.color = Color.white;
        btn_renderer.mc_txt_name.setColor(0);
    }

    // 灰态
    public void DarkIcon()
    {
        btn_renderer.main_icon.color = new Color(0.2f, 0.2f, 0.2f);
        btn_renderer.mc_txt_name.setColor(1);
        
    }

    public void RenderEmpty()
    {
        btn_renderer.SetAllOff();
    }

    protected override void OnClick()
    {
        base.OnClick();

        btn_renderer.DanceScale();
        Event_Select?.Invoke(this);
    }

    public override void OnLongClick()
    {
        base.OnLongClick();
        // Only EQ and SD data open the info popup; item buttons do nothing extra on a long press.
        if (data_type == CMN_BTN.DataType.EQ)
        {
            SingletonCMN<UI_Manager>.self.GetWindow<UI_POP_CMD_INFO>("pop_cmd_info").Show(data_cmd);
        }
        else if (data_type == CMN_BTN.DataType.SD)
        {
            SingletonCMN<UI_Manager>.self.GetWindow<UI_POP_CMD_INFO>("pop_cmd_info").Show(data_sdcmd);
        }

    }


    public override void SetRaycastTarget(bool v)
    {
        // Here raycasts are switched on the backdrop image instead of enabling the Button as the
        // base does; CreateDragger calls this with false on its clone.
        btn_renderer.backDrop.raycastTarget = v;
    }

    public override void Select()
    {
        base.Select();
        btn_renderer.UpdateBG();
    }

    public override void DeSelect()
    {
        base.DeSelect();
        btn_renderer.UpdateBG();
    }
}
