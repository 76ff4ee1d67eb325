/*
 * Runs the bottom command bar, which has sliding panels for skills, troops, buildings and items.
 * TryChangeMode acts as a toggle: choosing the open mode again turns into NONE, and any mode
 * listed in the shared locked_cate set is refused. ChangeMode then shows only the panel that
 * matches the mode, plays the open or close sound, and updates the tab sprites and lock icons.
 * Each panel fills its list renderer from the stage command list for its mode. Every frame, a
 * hidden panel pulses a ring while any of its buttons is ringing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class UI_STG_BTM_GENERAL : MonoBehaviour
{
    public Image ring;
    public UI_STG_BOTTOM.SHOW_MODE mode;
    public UI_STG_CMD_LIST_RENDERER btn_list;
    [HideInInspector] public bool is_show = true;
    public CanvasGroup cg;

    RectTransform rt;
    Vector2 start_pos;
    /// <summary>
    /// The anchored position at load is the shown position that Show slides back to.
    /// </summary>
    private void Awake()
    {
        rt = GetComponent<RectTransform>();
        start_pos = rt.anchoredPosition;
    }

    public void Init()
    {
        Hide();
    }

    public void Show()
    {
        is_show = true;

        // Show and Hide both kill running tweens first, so a quick toggle cannot let an earlier
        // hide's completion deactivate a panel that was just shown.
        StopAllCoroutines();
        btn_list.Refreash();
        gameObject.SetActive(true);
        rt = GetComponent<RectTransform>();
        rt.DOKill();
        rt.DOAnchorPos(start_pos, 0.1f);
    }


    public void Hide()
    {
        is_show = false;
        StopAllCoroutines();
        rt = GetComponent<RectTransform>();
        rt.DOKill();
        // Slides the panel down to minus its own height and deactivates the object only when that
        // 0.1 s slide finishes.
        rt.DOAnchorPosY(-rt.rect.height, 0.1f).onComplete = () =>
        {
            gameObject.SetActive(false);
        };
    }

    public Transform GetBtn(EqCmd cmd)
    {
        return btn_list.GetBtn(cmd);
    }

    public Transform GetBtn(SD_Cmd sd)
    {
        return btn_list.GetBtn(sd);
    }

    public void Refreash()
    {
        // Rebuilds the render list from scratch out of the stage list for this panel's mode; NONE
        // leaves it empty.
        btn_list.render_cmds.Clear();
        switch (mode)
        {
            case UI_STG_BOTTOM.SHOW_MODE.ITEM:
                btn_list.render_cmds.AddRange(STG.self.eq_item);
                break;
            case UI_STG_BOTTOM.SHOW_MODE.SKILL:
                btn_list.render_cmds.AddRange(STG.self.eq_skill);
                break;
            case UI_STG_BOTTOM.SHOW_MODE.TROOP:
                btn_list.render_cmds.AddRange(STG.self.eq_troop);
                break;
            case UI_STG_BOTTOM.SHOW_MODE.BD:
                btn_list.render_cmds.AddRange(STG.self.eq_bd);
                break;
        }

        btn_list.type = UI_STG_CMD_LIST_RENDERER.CMD_TYPE.STG_CMD;
        btn_list.Refreash();
    }

    public bool is_rinning
    {
        get
        {
            if (ring == null)
            {
                return false;
            }
            return ring.gameObject.activeSelf;
        }
    }
    public void StartRingFx()
    {
        if (ring == null)
        {
            return;
        }
        ring.gameObject.SetActive(true);
        ring.transform.DOKill();
        ring.DOKill();
        // Snaps scale and alpha to 1, then loops a 1 s grow to double size while fading to 0,
        // restarting from the start values on each loop.
        ring.transform.DOScale(1, 0f);
        ring.DOFade(1, 0f);
        ring.transform.DOScale(2, 1f).SetLoops(-1);
        ring.DOFade(0, 1f).SetLoops(-1);
    }
    public void StopRingFx()
    {
        if (ring == null)
        {
            return;
        }
        ring.transform.DOKill();
        ring.DOKill();
        ring.gameObject.SetActive(false);
    }

    public void OnUpdate()
    {
        if (ring == null)
        {
            return;
        }

        // Only a hidden panel can ring, so a shown panel ends up with its ring stopped. Every
        // entry in render_ui must be an STG_CMD_BTN, or the cast throws.
        bool flag_rinning = false;
        if (!is_show)
        {
            foreach (var item in btn_list.render_ui)
            {
                if (((STG_CMD_BTN)item).btn_renderer.is_rinning)
                {
                    flag_rinning = true;
                    break;
                }
            }
        }

        // These checks act only on a change, so a running ring is not restarted every frame.
        if (flag_rinning && !is_rinning)
        {
            StartRingFx();
        }
        if (!flag_rinning && is_rinning)
        {
            StopRingFx();
        }
    }
}

public class UI_STG_BOTTOM : MonoBehaviour
{
    public UI_STG_BTM_GENERAL ui_preset_skill;
    public UI_STG_BTM_GENERAL ui_preset_troop;
    public UI_STG_BTM_GENERAL ui_preset_bd;
    public UI_STG_BTM_GENERAL ui_item;


    public MulSp msp_skill;
    public MulSp msp_troop;
    public MulSp msp_bd;
    public MulSp msp_item;

    public Image lock_skill;
    public Image lock_troop;
    public Image lock_bd;
    public Image lock_item;

    public TextMeshProUGUI txt_item_num;

    public void Init()
    {
        Debug.Log("开始初始化底部信息");
        ui_preset_skill?.Init();
        ui_preset_troop?.Init();
        ui_preset_bd?.Init();
        ui_item?.Init();
        Debug.Log("初始化完成");
    }

    private void Update()
    {
        txt_item_num.text = STG.self.eq_item.Count.ToString() ?? "";
        ui_preset_skill?.OnUpdate();
        ui_preset_troop?.OnUpdate();
        ui_preset_bd?.OnUpdate();
        ui_item?.OnUpdate();
    }


    public void Refreash()
    {
        ui_preset_skill?.Refreash();
        ui_preset_troop?.Refreash();
        ui_preset_bd?.Refreash();
        ui_item?.Refreash();
    }


    public void TryChangeMode(SHOW_MODE mode)
    {
        STG.self.SelectButton(null);
        // Picking the mode that is already open becomes NONE, and the lock check then applies to
        // that resulting mode.
        if (STG.self.ui.current_mode == mode)
        {
            mode = SHOW_MODE.NONE;
        }
        if (STG.self.ui.locked_cate.Contains(mode))
        {
            return;
        }
        ChangeMode(mode);
    }

    public void OnBtn_Item()
    {
        STG.self.ui.bottom_cmds.TryChangeMode(SHOW_MODE.ITEM);
    }

    public void OnBtn_Skill()
    {
        STG.self.ui.bottom_cmds.TryChangeMode(UI_STG_BOTTOM.SHOW_MODE.SKILL);
    }

    public void OnBtn_BD()
    {
        STG.self.ui.bottom_cmds.TryChangeMode(UI_STG_BOTTOM.SHOW_MODE.BD);
    }

    public void OnBtn_Troop()
    {
        STG.self.ui.bottom_cmds.TryChangeMode(UI_STG_BOTTOM.SHOW_MODE.TROOP);
    }

    public void ChangeMode(SHOW_MODE mode)
    {
        // Unlike TryChangeMode, this applies the mode without consulting locked_cate.
        STG.self.ui.current_mode = mode;

        gameObject.SetActive(true);

        STG.self.SelectButton(null);
        if (mode == SHOW_MODE.SKILL)
        {
            // A panel that is already shown is not shown again, so its list is not refreshed and
            // it does not slide; the open sound still plays for every mode except NONE.
            if (!ui_preset_skill.is_show)
            {
                ui_preset_skill?.Show();
            }
            SFX.self.Play(SFX.lib.ac_panel_open, SoundChannel.UI);
        }
        else
        {
            ui_preset_skill?.Hide();
        }

        if (mode == SHOW_MODE.TROOP)
        {
            if (!ui_preset_troop.is_show)
            {
                ui_preset_troop?.Show();
            }
            SFX.self.Play(SFX.lib.ac_panel_open, SoundChannel.UI);
        }
        else
        {
            ui_preset_troop?.Hide();
        }

        if (mode == SHOW_MODE.BD)
        {
            if (!ui_preset_bd.is_show)
            {
                ui_preset_bd?.Show();
            }
            SFX.self.Play(SFX.lib.ac_panel_open, SoundChannel.UI);
        }
        else
        {
            ui_preset_bd?.Hide();
        }

        if (mode == SHOW_MODE.ITEM)
        {
            if (!ui_item.is_show)
            {
                ui_item?.Show();
            }
            SFX.self.Play(SFX.lib.ac_panel_open, SoundChannel.UI);
        }
        else
        {
            ui_item?.Hide();
        }

        if (mode == SHOW_MODE.NONE)
        {
            SFX.self.Play(SFX.lib.ac_panel_close, SoundChannel.UI);
        }

        // Sprite index 1 marks the active tab and 0 marks the rest.
        msp_skill.setSprite(STG.self.ui.current_mode == SHOW_MODE.SKILL ? 1 : 0, true);
        msp_troop.setSprite(STG.self.ui.current_mode == SHOW_MODE.TROOP ? 1 : 0, true);
        msp_bd.setSprite(STG.self.ui.current_mode == SHOW_MODE.BD ? 1 : 0, true);
        msp_item.setSprite(STG.self.ui.current_mode == SHOW_MODE.ITEM ? 1 : 0, true);

        UpdateLockState();
    }

    public void UpdateLockState()
    {
        lock_skill.gameObject.SetActive(STG.self.ui.locked_cate.Contains(SHOW_MODE.SKILL));
        lock_troop.gameObject.SetActive(STG.self.ui.locked_cate.Contains(SHOW_MODE.TROOP));
        lock_bd.gameObject.SetActive(STG.self.ui.locked_cate.Contains(SHOW_MODE.BD));
        lock_item.gameObject.SetActive(STG.self.ui.locked_cate.Contains(SHOW_MODE.ITEM));
    }

    public Transform GetCMDBTN(EqCmd cmd)
    {
        // Tries the panels one after another and returns the first button bound to this command,
        // or null if no panel holds it.
        Transform re = ui_preset_skill?.GetBtn(cmd);
        if (re == null)
        {
            re = ui_preset_troop?.GetBtn(cmd);
        }
        if (re == null)
        {
            re = ui_preset_bd?.GetBtn(cmd);
        }
        if (re == null)
        {
            re = ui_preset_skill?.GetBtn(cmd);
        }
        if (re == null)
        {
            re = ui_item?.GetBtn(cmd);
        }
        return re;
    }

    public Transform GetCMDBTN(SD_Cmd sd)
    {
        Transform re = ui_preset_skill?.GetBtn(sd);
        if (re == null)
        {
            re = ui_preset_troop?.GetBtn(sd);
        }
        if (re == null)
        {
            re = ui_preset_bd?.GetBtn(sd);
        }
        if (re == null)
        {
            re = ui_preset_skill?.GetBtn(sd);
        }
        if (re == null)
        {
            re = ui_item?.GetBtn(sd);
        }
        return re;
    }

    public void LockCate(SHOW_MODE cate)
    {
        // Because duplicates are never added, a single UnLockCate removes a lock; both methods
        // refresh the lock icons.
        if (!STG.self.ui.locked_cate.Contains(cate))
        {
            STG.self.ui.locked_cate.Add(cate);
        }
        UpdateLockState();
    }

    public void UnLockCate(SHOW_MODE cate)
    {
        STG.self.ui.locked_cate.Remove(cate);
        UpdateLockState();
    }

    public Transform GetFlyIconTarget(SD_Cmd sd)
    {
        Transform cmdbtn;
        // The troop panel is tried first here. If no panel has a button, the item tab itself
        // becomes the fly target.
        cmdbtn = TryGetBtn(ui_preset_troop, sd);
        if (cmdbtn == null)
        {
            cmdbtn = TryGetBtn(ui_preset_bd, sd);
        }
        if (cmdbtn == null)
        {
            cmdbtn = TryGetBtn(ui_preset_skill, sd);
        }
        if (cmdbtn == null)
        {
            cmdbtn = TryGetBtn(ui_item, sd);
        }
        if (cmdbtn == null)
        {
            return msp_item.transform;
        }
        return cmdbtn;
    }
    private Transform TryGetBtn(UI_STG_BTM_GENERAL btm_general, SD_Cmd cmd)
    {
        Transform cmdbtn;
        cmdbtn = btm_general.GetBtn(cmd);
        // A button inside a hidden panel cannot be seen, so the panel's ring transform is returned
        // in its place.
        if (cmdbtn != null && !btm_general.is_show)
        {
            cmdbtn = btm_general.ring.transform;
        }
        return cmdbtn;
    }

    public enum SHOW_MODE
    {
        NONE = 0,
        SKILL,
        BD,
        TROOP,
        ITEM,
    }

}
