/*
 * Base window that the other windows build on. Enabling it re-parents it to the canvas for its
 * floating_layer, puts it on top, restacks sibling z values, and binds the CANCEL hotkey to
 * TryHideAndPop. Show and Hide play optional sounds, run fade, scale or slide animations chosen by
 * scale_mode, can push to and pop from the UI_Manager stack when auto_stack is set, and raise
 * EVENT_SHOW and EVENT_HIDE. Hide deactivates the object at once for mode NONE and otherwise only
 * after its animation.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//UI窗口
public class UI_WINDOW : LocalizedRendererBase
{
    [HeaderAttribute("WINDOW")]
    public CanvasGroup cg;
    public Transform panel;
    public ANI_MODE scale_mode;

    public bool auto_stack;

    /// <summary>
    /// The panel's start position is cached so that LEFT_IN can slide relative to it each time.
    /// </summary>
    private void Awake()
    {
        if (panel != null)
        {
            RectTransform rt_self = panel.GetComponent<RectTransform>();
            anchor_point = rt_self.anchoredPosition;
        }
    }

    public enum ANI_MODE
    {
        NONE = 0,
        NORMAL = 1,
        VERTICAL = 2,
        FADE = 3,
        LEFT_IN = 4
    }

    public enum LAYER
    {
        NONE = 0,
        BASE = 1,
        FLOATING = 2,
        POP = 3,
        TOP = 4,
        DEFAULT = 5
    }
    [Header("Sorting layer")]
    public LAYER floating_layer;

    public Vector2 anchor_point;

    public System.Action<UI_WINDOW> EVENT_SHOW;
    public System.Action<UI_WINDOW> EVENT_HIDE;

    public override void OnEnable()
    {
        base.OnEnable();
        // OnEnable always passes the window's own layer, so the guard in AdjustLayer lets it
        // through.
        AdjustLayer(floating_layer);
        // The hotkey stays bound only while enabled, because OnDisable removes it again.
        InputEventManager.BindClickEvent(SaveData_Key.HotKeys.CANCEL, TryHideAndPop);

    }

    public override void OnDisable()
    {
        base.OnDisable();
        InputEventManager.RemoveClickEvent(SaveData_Key.HotKeys.CANCEL, TryHideAndPop);
    }

    public virtual void Show(bool sfx = true)
    {
        if (sfx) SingletonCMN<SFX>.self.Play(SFX.lib.ac_panel_open, SoundChannel.UI);
        {
            // An inactive window is placed on its layer by OnEnable during activation; a window
            // that is already active is re-stacked here instead.
            if (gameObject.activeSelf)
            {
                AdjustLayer(floating_layer);
            }
            else
            {
                gameObject.SetActive(true);
            }

            // Stops a pending Proc_Hide that would otherwise deactivate the window after it is
            // shown again.
            StopAllCoroutines();
            StartCoroutine(Proc_Show(0.2f));

        }
        if (auto_stack)
        {
            SingletonCMN<UI_Manager>.self.PushToStack(this);
        }
        // The stack push and EVENT_SHOW happen even when the window was already visible.
        if(EVENT_SHOW!=null)EVENT_SHOW(this);
    }
    IEnumerator Proc_Show(float time)
    {
        // Falls back to a CanvasGroup on the same object; without one, only the scale or slide
        // runs.
        if (cg == null)
            cg = GetComponent<CanvasGroup>();
        if (cg)
        {
            // Snaps to transparent at once, so the fade always starts from 0.
            cg.DOFade(0, 0).Complete();
            cg.DOFade(1, 0.2f);
            // Input stays blocked until the show animation time has passed.
            cg.interactable = false;
        }
        switch (scale_mode)
        {
            case ANI_MODE.NORMAL:
                panel.DOScale(0.5f, 0).Complete();
                panel.DOScale(1f, time);
                break;
            case ANI_MODE.VERTICAL:
                panel.DOScaleY(0.5f, 0).Complete();
                panel.DOScaleY(1f, time);
                break;
            case ANI_MODE.LEFT_IN:
                RectTransform rt_self = panel.GetComponent<RectTransform>();
                // The panel starts 500 units left of its cached position and slides back; FADE and
                // NONE skip this switch and only fade.
                rt_self.DOAnchorPosX(anchor_point.x - 500, 0).Complete();
                rt_self.DOAnchorPosX(anchor_point.x, time);
                break;
        }
        yield return new WaitForSeconds(time);
        if (cg)
        {
            cg.interactable = true;
        }
    }

    public virtual void TryHideAndPop()
    {
        // Hides only when UI_Manager's PopWindow returns true for this window.
        if (SingletonCMN<UI_Manager>.self.PopWindow(this))
        {
            Hide();
        }
    }
    public virtual void Hide(bool sfx = true)
    {
        if (gameObject.activeSelf)
        {
            StopAllCoroutines();
            if (sfx)
                SingletonCMN<SFX>.self.Play(SFX.lib.ac_panel_close, SoundChannel.UI);
            // Mode NONE deactivates at once; every other mode deactivates only after Proc_Hide
            // finishes.
            if (scale_mode != ANI_MODE.NONE)
            {
                StartCoroutine(Proc_Hide(0.2f));
            }
            else
            {
                gameObject.SetActive(false);
            }

        }
        // The stack pop and EVENT_HIDE run even when the window was already inactive.
        if (auto_stack)
        {
            SingletonCMN<UI_Manager>.self.PopWindow(this);
        }
        if(EVENT_HIDE!=null)EVENT_HIDE(this);
    }

    IEnumerator Proc_Hide(float time)
    {
        if (cg)
        {
            cg.DOFade(0, time);
            cg.interactable = false;
        }
        switch (scale_mode)
        {
            case ANI_MODE.NORMAL:
                panel.DOScale(0.5f, time);
                break;
            case ANI_MODE.VERTICAL:
                panel.DOScaleY(0.5f, time);
                break;
            case ANI_MODE.LEFT_IN:
                RectTransform rt_self = panel.GetComponent<RectTransform>();
                rt_self.DOAnchorPosX(anchor_point.x - 500, time);
                break;
        }
        yield return new WaitForSeconds(time);
        if (cg)
        {
            cg.interactable = true;
        }
        gameObject.SetActive(false);
    }
    /// <summary>
    /// 調整順序(根據數)
    /// </summary>
    public void AdjustLayer(LAYER layer_adjust)
    {
        // Only a window whose own layer matches is moved, and NONE is left in place.
        if (floating_layer != layer_adjust)
            return;
        if (floating_layer != LAYER.NONE)
        {
            Transform canvas = SingletonCMN<UI_Manager>.self.GetCanvas(layer_adjust);
            transform.SetParent(canvas, false);
            transform.SetAsLastSibling();
            AdjustPos(canvas);
        }
    }
    /// <summary>
    /// 調整z值以排序(留意z值範圍)
    /// </summary>
    public void AdjustPos(Transform canvas)
    {
        // Each child's z becomes 20 minus its index: child 0 gets 20 and child 5 gets 15, so the
        // last sibling ends with the lowest z.
        for (int i = 0; i < canvas.childCount; ++i)
        {
            Transform child = canvas.GetChild(i);
            if (child == null)
                continue;
            Vector3 pos = child.localPosition;
            pos.z = 20 - i;
            child.localPosition = pos;
        }
    }
}
