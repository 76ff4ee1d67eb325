/*
 * Drives one stage command button from the EqCmd it holds. Update calls Render every frame. Render
 * rebuilds the price text, icon overlays, bars and hints from the command's upgrader, charger,
 * capacity, use counter or worker. Clicks, long clicks, drags and hot keys go through
 * STG.self.SelectButton, so the stage decides selection, and then reach the command's own
 * handlers. A long click arms max_use, which the next remote release passes on and clears.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class STG_CMD_BTN : CMN_BTN
{
    public UI_CMD_BTN_RENDER btn_renderer;

    public STG_CMD_BTN sub_btn;

    public float SUB_EQ_SIZE = 0.72f;
    public float SUB_EQ_OFFSET = 1.15f;

    public bool last_main_bar_slash = true;

    /// <summary>
    /// Reused by RenderPrice on every frame; it is cleared at the start of each call instead of
    /// being reallocated.
    /// </summary>
    StringBuilder sb = new StringBuilder();

    public override void Awake()
    {
        base.Awake();

        btn_renderer.cmn_btn = this;
    }

    public override void Render()
    {
        base.Render();

        // Only EQ data is drawn; data of any other type matches no case, so the renderer keeps
        // what it showed before.
        if (hasData())
        {
            switch (data_type)
            {
                case DataType.EQ:
                    if (data_cmd != null)
                    {
                        Render(data_cmd);
                    }
                    else
                    {
                        RenderEmpty();
                    }
                    break;
            }
        }
        else
        {
            RenderEmpty();
        }
    }

    protected void Render(EqCmd eq)
    {
        if (eq == null)
        {
            RenderEmpty();
            return;
        }
        var data_eq = data_cmd;


        // Icon fade starts at full each frame and later steps lower it, with the last call
        // winning. RenderEq dims it to 0.5 when selected, and empty charges dim it to 0.5. An
        // unaffordable or locked command ends at 0.3.
        btn_renderer.SetIconFade(1);
        btn_renderer.txt_center.text = "";
        // RenderPrice runs first because its result decides the final dimming at the end of this
        // method.
        bool canIncome = RenderPrice(data_eq);
        RenderEq(data_eq);

        btn_renderer.UpdateBG();

        // During an upgrade at rate 0.25 the main bar is set to 0.75. Otherwise, with charges, it
        // only changes while no charge is stored.
        if (data_eq.use_upgrade && data_eq.upgrader.state == Upgrader.State.UPGRADING)
        {
            btn_renderer.SetMainBar(1 - data_eq.upgrader.GetRate());
        }
        else if (data_eq.use_charges)
        {
            if (data_eq.charger.charges < 1)
            {
                btn_renderer.SetIconFade(0.5f);
            }

            if (data_eq.charger.charges == 0)
            {
                btn_renderer.SetMainBar(1 - data_eq.charger.cur_cd / 100);
            }

            // A single charge time of 45 gives 4 here after division and truncation. The countdown
            // text appears only when this is above 1 and the time left is below it; for example,
            // 3.2 left shows "4".
            int single_charge_time = (int)(data_eq.charger.GetSingleChargeTime() / 10f);
            float left_time = data_eq.charger.GetLeftTime();
            if (single_charge_time > 1 && left_time < single_charge_time)
            {
                btn_renderer.SetPrice2(Mathf.CeilToInt(left_time).ToString());
            }
            else
            {
                btn_renderer.SetPrice2Off();
            }
        }

        //charges
        if (eq.use_charges && data_eq.charger.max_charges != 1)
        {
            btn_renderer.SetNumHintText(((int)data_eq.charger.charges).ToString() + "/" + ((int)data_eq.charger.max_charges).ToString());
            btn_renderer.SetNumHintBar(data_eq.charger.cur_cd / 100);
        }
        else if (eq.use_capacity)
        {
            btn_renderer.SetNumHintText(eq.capacity.GetDesText());
            btn_renderer.SetNumHintBar(0);
        }
        else if (eq.use_use_times)
        {
            btn_renderer.SetNumHintText(((int)(eq.use_times_manager.uses_left)).ToString() ?? "");
            btn_renderer.SetNumHintBar(0);
        }
        else if (data_eq.worker != null)
        {
            if (data_eq.worker.jobs > 0)
            {
                btn_renderer.SetNumHintText(data_eq.worker.jobs.ToString() ?? "");
                btn_renderer.SetNumHintBar(data_eq.worker.progress_value);
            }
            else
            {
                btn_renderer.SetNumHintOff();
            }
        }
        else
        {
            btn_renderer.SetNumHintOff();
        }

        if (!canIncome || eq.locked)
        {
            btn_renderer.SetIconFade(0.3f);
        }
    }

    /// <summary>
    /// Builds the multi-line cost label and returns whether the command can be used now; a locked
    /// command gets no price and returns false at once. A pending upgrade shows only its metal cost
    /// before it starts, or a localized line with a percentage once it has started. Each positive
    /// cost gets its own line, red when the stage stock cannot cover it.
    /// </summary>
    bool RenderPrice(EqCmd data_eq)
    {
        if (data_eq.IsCMDUsable() == EqCmd.CMDUsableResult.LOCKED)
        {
            btn_renderer.SetPriceOff();
            return false;
        }

        bool isUpgrade = false;
        bool canIncome = true;

        float m = 0;
        float e = 0;
        float a = 0;
        float bd = 0;
        float bw = 0;
        int c = 0;

        sb.Clear();

        if (data_eq.use_upgrade && !data_eq.upgrader.IsDone())
        {
            isUpgrade = true;
            if (!data_eq.upgrader.IsStarted())
            {
                m = data_eq.upgrader.cost_metal.value;
            }
            else
            {
                sb.Append(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_upgrading") + "\n" + ((int)(data_eq.upgrader.GetRate() * 100)).ToString() + "%");
            }
        }
        else
        {
            m = data_eq.GetFinalPrice_Metal();
            e = data_eq.GetFinalPrice_Eng();
            a = data_eq.GetFinalPrice_Ammo();
            bd = data_eq.cost_bd_charge.value;
            bw = data_eq.bd_bw.value;
            c = data_eq.GetMultiCastNum();
        }

        if (data_eq.use_upgrade && !data_eq.upgrader.IsDone())
        {
            canIncome = false;
        }
        if (data_eq.use_charges && data_eq.charger.charges < 1)
        {
            canIncome = false;
        }

        // last_main_bar_slash holds the previous frame's result, so SlashMainBar fires once, on
        // the frame the command turns usable again, such as when a charge refills from zero.
        if (canIncome)
        {
            if (!last_main_bar_slash)
            {
                btn_renderer.SlashMainBar();
            }
        }
        last_main_bar_slash = canIncome;

        // Capacity is checked after the slash flag is stored, so running out of capacity blocks
        // use without affecting the slash.
        if (data_eq.use_capacity && data_eq.capacity.value_left < 1)
        {
            canIncome = false;
        }

        float count = c;
        if (m > 0)
        {
            if (sb.Length != 0)
            {
                sb.Append("\n");
            }
            if (STG.self.metal < m)
            {
                sb.Append(ConstData.Wrap_Red(ConstData.ICON_METAL + m.ToString("0")));
            }
            else
            {
                sb.Append(ConstData.Wrap_Metal(ConstData.ICON_METAL + m.ToString("0")));
            }
        }
        else if (m < 0)
        {
            if (sb.Length != 0)
            {
                sb.Append("\n");
            }
            // Negative metal is shown as its absolute amount with the oil wrapper and is never
            // compared with stock.
            sb.Append(ConstData.Wrap_Oil(ConstData.ICON_METAL + (-m).ToString("0")));
        }

        if (e > 0)
        {
            if (sb.Length != 0)
            {
                sb.Append("\n");
            }
            var eStr = e.ToString("0");
            if (STG.self.eng < e)
            {
                sb.Append(ConstData.Wrap_Red(ConstData.ICON_ENG_DOCTOR + eStr));
            }
            else
            {
                sb.Append(ConstData.Wrap_Eng(ConstData.ICON_ENG_DOCTOR + eStr));
            }
        }
        if (a > 0)
        {
            if (sb.Length != 0)
            {
                sb.Append("\n");
            }
            if (STG.self.ammo < a)
            {
                sb.Append(ConstData.Wrap_Red(ConstData.ICON_AMMO_BATTALION + a.ToString("0")));
            }
            else
            {
                sb.Append(ConstData.Wrap_Ammo(ConstData.ICON_AMMO_BATTALION + a.ToString("0")));
            }
        }
        if (bd > 0)
        {
            if (sb.Length != 0)
            {
                sb.Append("\n");
            }
            if (STG.self.build_charge < bd)
            {
                sb.Append(ConstData.Wrap_Red(ConstData.ICON_CHARGE_CHRNO + bd.ToString("0")));
            }
            else
            {
                sb.Append(ConstData.Wrap_Ammo(ConstData.ICON_CHARGE_CHRNO + bd.ToString("0")));
            }
        }
        if (bw > 0)
        {
            if (sb.Length != 0)
            {
                sb.Append("\n");
            }
            // Red when this cost plus builders already in use exceeds the stage's builders, e.g. 2
            // plus 5 in use against 6.
            if (data_eq.bd_bw.value + STG.self.total_bd_bw_in_use > STG.self.builders.value)
            {
                sb.Append(ConstData.Wrap_Red(ConstData.ICON_BUILDER_HARDCORE + data_eq.bd_bw.value.ToString("0")));
            }
            else
            {
                sb.Append(ConstData.Wrap_Eng(ConstData.ICON_BUILDER_HARDCORE + data_eq.bd_bw.value.ToString("0")));
            }
        }
        // Population is skipped during upgrades. A newline is added only when energy is zero;
        // otherwise the population text continues the last cost's line. A multi-cast count above 1
        // appends "x" and the count, so pop 2 cast 3 shows "2x3".
        if (!isUpgrade && data_eq.pop_cost.value > 0)
        {
            if (sb.Length != 0 && e == 0)
            {
                sb.Append("\n");
            }
            if (STG.self.unit_manager.GetTroopPopSum() + data_eq.pop_cost.value > STG.self.max_pop.value)
            {
                sb.Append(ConstData.Wrap_Red(ConstData.ICON_POP + data_eq.pop_cost.value.ToString()));
            }
            else
            {
                sb.Append(ConstData.ICON_POP + data_eq.pop_cost.value.ToString());
            }
            if (count > 1)
            {
                sb.Append("x" + count.ToString());
            }
        }
        // Usability is asked again after all costs, so any non-OK result overrides a true
        // canIncome.
        EqCmd.CMDUsableResult usable = data_eq.IsCMDUsable();
        // Any non-OK usability result blocks the command. Only UNIT_MAX adds a visible limit
        // label.
        if (usable != EqCmd.CMDUsableResult.OK)
        {
            if (usable == EqCmd.CMDUsableResult.UNIT_MAX)
            {
                sb.Append(ConstData.Wrap_Red("数量限制"));
                canIncome = false;
            }
            else
            {
                canIncome = false;
            }
        }
        btn_renderer.SetPrice(sb.ToString());
        return canIncome;
    }

    /// <summary>
    /// Later SetIconSp calls replace earlier ones, so the lock overlay beats the upgrade overlay,
    /// which beats the selection overlay.
    /// </summary>
    void RenderEq(EqCmd cmd)
    {
        var usable = cmd.IsCMDUsable();


        btn_renderer.SetIcon(cmd.sd.GetIconSp(cmd.icon_index));
        if (selected)
        {
            btn_renderer.SetIconFade(0.5f);
            // Selected troops show confirm under continuous clicking, because another click then
            // confirms instead of cancelling (see OnClick). Skills and switches show no overlay,
            // and every other type shows cancel.
            switch (cmd.sd.type)
            {
                case CmdBaseType.TROOP:
                    {
                        if (SingletonCMN<GlobalObject>.self.settings.stg_troop_btn_use_continous_click)
                        {
                            btn_renderer.SetIconSp(ICON_BIG_TYPE.COMFIRM);
                        }
                        else
                        {
                            btn_renderer.SetIconSp(ICON_BIG_TYPE.CANCEL);
                        }
                    }
                    break;
                case CmdBaseType.SKILL:
                    btn_renderer.SetIconSp(ICON_BIG_TYPE.NONE);
                    break;
                case CmdBaseType.SW:
                    btn_renderer.SetIconSp(ICON_BIG_TYPE.NONE);
                    break;
                default:
                    btn_renderer.SetIconSp(ICON_BIG_TYPE.CANCEL);
                    break;
            }
        }
        else
        {
            btn_renderer.SetIconSp(ICON_BIG_TYPE.NONE);
        }


        if (cmd.use_upgrade && !cmd.upgrader.IsDone())
        {
            btn_renderer.SetIconSp(ICON_BIG_TYPE.UPGRADE, selected ? 1 : 0);
        }

        if (usable== EqCmd.CMDUsableResult.LOCKED)
        {
            btn_renderer.SetIconSp(ICON_BIG_TYPE.LOCK);
        }

        if (cmd.sd.type == CmdBaseType.SW)
        {
            btn_renderer.SetAsSwitch();
            if ((cmd as EqCmd_SW).switched_on)
            {
                btn_renderer.SetAsSWActivated();
            }
            else
            {
                btn_renderer.SetAsSWDetactivated();
            }
        }
        else
        {
            btn_renderer.SetSwitchOff();
        }
    }

    void RenderEmpty()
    {
        btn_renderer.SetAllOff();
    }

    public override GameObject CreateDragger()
    {
        return null;
    }

    /// <summary>
    /// A click on an unselected button with data asks the stage to select it. On a selected button,
    /// the first case that applies runs: start a pending upgrade, confirm a troop under continuous
    /// clicking, toggle a switch, or play the click sound and clear the selection. The scale
    /// animation plays on every click, so a switch toggle plays it twice.
    /// </summary>
    protected override void OnClick()
    {
        base.OnClick();

        if (!selected)
        {
            if (hasData())
            {
                STG.self.SelectButton(this);
            }
        }
        else
        {
            if (data_cmd.use_upgrade && !data_cmd.upgrader.IsDone())
            {
                data_cmd.CheckAndStartUpgrade();
            }
            else if (SingletonCMN<GlobalObject>.self.settings.stg_troop_btn_use_continous_click && data_cmd as EqCmd_TROOP != null)
            {
                data_cmd.OnButtonConfirm();
            }
            else if (data_cmd as EqCmd_SW != null)
            {
                (data_cmd as EqCmd_SW).Switch();
                btn_renderer.DanceScale();
            }
            else
            {
                //取消按钮
                SingletonCMN<SFX>.self.Play(SFX.lib.ac_menu_click, SoundChannel.UI_LOW);
                STG.self.SelectButton(null);
            }
        }
        btn_renderer.DanceScale();
    }

    bool max_use = false;

    /// <summary>
    /// Selects without toggling, and arms max_use for the next remote release.
    /// </summary>
    public override void OnLongClick()
    {
        base.OnLongClick();
        if (!selected && hasData())
        {
            STG.self.SelectButton(this);
        }
        max_use = true;
        btn_renderer.DanceScale();
    }

    public override void Update()
    {
        base.Update();

        Render();

        if (selected && use_drag && dragging && data_cmd != null)
        {
            data_cmd.OnDragMove();
        }
    }

    /// <summary>
    /// Ends the stage drag mode first; then, for a draggable button with data, hands the release
    /// point to the command. The mouse gets depth 10 for ScreenToWorldPoint and is normalised to
    /// the screen. A release in the bottom 15% counts as outside the stage; for example, y 100 on a
    /// 1080-high screen gives 0.093.
    /// </summary>
    protected override void OnRemoteRelase()
    {
        base.OnRemoteRelase();

        STG.self.ExistDragging();

        if (hasData())
        {
            if (use_drag)
            {
                var screenPos = Input.mousePosition;
                screenPos.z = 10f;
                var wpos = Camera.main.ScreenToWorldPoint(screenPos);
                var spos = new Vector2(screenPos.x / (float)Screen.width, screenPos.y / (float)Screen.height);
                bool outside_stg = false;
                if (spos.y < 0.15f)
                {
                    outside_stg = true;
                }
                data_cmd.OnRemoteRelease(wpos, spos, outside_stg, max_use);
            }
        }
        max_use = false;
    }

    public override void Select()
    {
        base.Select();
        if (data_cmd != null)
        {
            data_cmd.OnButtonSelect();
        }
    }

    public override void DeSelect()
    {
        base.DeSelect();
        STG.self.ExitSelecting();
        STG.self.ExistDragging();
    }

    /// <summary>
    /// Starting a drag always selects the button first. While an upgrade is pending, the drag is
    /// cancelled instead: the flag is cleared and any dragger object is destroyed.
    /// </summary>
    public override void DoBeginDrag()
    {

        STG.self.SelectButton(this);

        if (!data_cmd.use_upgrade || data_cmd.upgrader.IsDone())
        {
            base.DoBeginDrag();
            STG.self.EnterDragging(data_cmd.sd.type);
        }
        else
        {
            dragging = false;
            if (!hasData())
            {
                return;
            }
            if (!use_drag)
            {
                return;
            }
            if (dragger)
            {
                Destroy(dragger.gameObject);
            }
        }
    }

    public void SetOutlineOff()
    {
    }

    public void SetOutline(Color? col = null)
    {
    }

    public override void SetRaycastTarget(bool v)
    {
        btn_renderer.backDrop.raycastTarget = v;
    }

    /// <summary>
    /// For skill and build commands, a selected, non-dragging button then starts a simulated drag,
    /// so the hot key acts like picking the button up with the mouse.
    /// </summary>
    protected override void OnHotKeyDown()
    {
        if (selected && dragging)
        {
            dragging = false;//保证点击下回到drag状态
        }

        base.OnHotKeyDown();
        if ((data_cmd as EqCmd_SKILL) != null || (data_cmd as EqCmd_BD) != null)
        {
            if (selected && !dragging)
            {
                StartCoroutine(proc_Simu_Drag());
            }
        }
    }

    /// <summary>
    /// Sends begin-drag, waits one frame, then sends one drag event per frame. The loop stops in
    /// three cases. A right mouse press ends the drag, deselects and clears the stored build
    /// position. Losing selection ends the drag only. The loop also stops when Execute reports that
    /// no drag handler took the event.
    /// </summary>
    IEnumerator proc_Simu_Drag()
    {
        PointerEventData pointerData = new PointerEventData(EventSystem.current);
        pointerData.pointerDrag = gameObject;

        ExecuteEvents.Execute(gameObject,
                                pointerData,
                                ExecuteEvents.beginDragHandler);
        STG.self.ui.SwitchDragging(false);

        yield return null;

        bool simu_result = true;
        while (simu_result)
        {
            var simu = new PointerEventData(EventSystem.current);
            simu.dragging = true;
            simu.pointerDrag = gameObject;

            if (Input.GetMouseButtonDown(1))
            {
                ExecuteEvents.Execute(gameObject,
                    simu,
                    ExecuteEvents.endDragHandler);
                DeSelect();
                STG.self.temp_bd_sel_pos = null;
                break;
            }
            if (!selected)
            {
                ExecuteEvents.Execute(gameObject,
                    simu,
                    ExecuteEvents.endDragHandler);
                break;
            }

            simu_result = ExecuteEvents.Execute(gameObject,
                                    simu,
                                    ExecuteEvents.dragHandler);
            yield return null;
        }
    }
}
