/*
 * Renders one command button: background, mask and ring sprites chosen by command type, the icon,
 * bars, number hint, texts, switch markers, and DOTween bounce and ring effects. UpdateBG reads
 * whichever command data the linked cmn_btn holds. It swaps sprites only when the type or the
 * selection changed since its last call. SetIcon and SetIconFade also cache their last input, so
 * all three can run every frame. SetAllOff returns every part to idle through the other setters.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using SoftMasking;

//hanter knappens enskilda grafik-rendering.
public class UI_CMD_BTN_RENDER : MonoBehaviour
{
    /// <summary>
    /// These hold the values seen by the previous UpdateBG. Because they start at NONE and true,
    /// the first call redraws whenever the button is unselected or its command type is not NONE.
    /// </summary>
    CmdBaseType last_cmd_type = CmdBaseType.NONE;
    bool last_selected = true;

    [HideInInspector]
    public CMN_BTN cmn_btn;

    

    public Image backDrop;
    public NamedMulSp bg_namedmsp; //背景, 表達不同戰鬥兵種, BD, SKILL等. 底色.
    public SoftMask mask; //蒙版, 控制背景的蒙版.
    public MulSp msp_mask; //遮罩
    

    [Header("ICON")]
    public Image main_icon;//ICON
    public Image sw_cycle; //開關按鈕
    public Image sw_cycle_def; //開關按鈕
    public MulSp icon_msp_sp;//大圖標MulSp

    [Header("Main Bar")]
    public Slider main_bar;

    [Header("Num Hint")]
    public Image num_hint;
    public Image num_hint_bar;
    public TextMeshProUGUI num_hint_txt;
    public MulSp num_hint_bg_msp;
    public MulSp num_hint_bar_msp;

    [Header("Price")]
    public TextMeshProUGUI txt_price;
    public TextMeshProUGUI txt_center;

    [Header("Special Materials")]
    public Material mat_outline;
    public Material mat_active;
    protected Material mat_num_mod;

    public TextMeshProUGUI txt_name;
    public MulColor mc_txt_name;

    Sprite last_sp;
    /// <summary>
    /// Starts at 0, so a first SetIconFade(0) returns without touching the icon colour.
    /// </summary>
    float last_SetIconFade;

    public Image ring;
    public NamedMulSp msp_ring;

    public void SetBackDropScale(float scale)
    {
        backDrop.transform.localScale = Vector2.one * scale;
    }

    internal void SetNumHintColor(bool v)
    {
        
    }

    /// <summary>
    /// Picks a sprite-name prefix from the command type and sets the mask sprite at once. Only when
    /// a redraw is due does it update the ring, background and number-hint sprites. Example: an
    /// unselected SKILL command gives mask sprites[2], ring "SKILL", background "SKILL_1" and hint
    /// sprites 0 and 0. The same command selected gives background "SKILL_SEL", hint background 5
    /// and hint bar 1.
    /// </summary>
    public void UpdateBG()
    {
        bool change_cmn_btn_bg = false;
        string pre = "TROOP";
        SD_Cmd sdcmd = null;
        // Data is taken in this order: equipped command, bare static command, then an item's
        // command. With none of them the prefix stays "TROOP" and the mask sprite is left as it
        // was.
        if (cmn_btn.data_cmd != null)
        {
            sdcmd = cmn_btn.data_cmd.sd;
        }
        else if (cmn_btn.data_sdcmd != null)
        {
            sdcmd = cmn_btn.data_sdcmd;
        }
        else if (cmn_btn.data_item != null && cmn_btn.data_item.sd_cmd != null)
        {
            sdcmd = cmn_btn.data_item.sd_cmd;
        }

        if (sdcmd != null)
        {
            if (last_cmd_type != sdcmd.type)
            {
                change_cmn_btn_bg = true;
            }
            last_cmd_type = sdcmd.type;
            // PS and SW share the "PS" prefix and mask sprite 3. Every other type, NONE included,
            // falls back to TROOP with mask sprite 0.
            switch (sdcmd.type)
            {
                case CmdBaseType.BD:
                    pre = "BD";
                    mask.sprite = msp_mask.sprites[1];
                    break;

                case CmdBaseType.PS:
                case CmdBaseType.SW:
                    pre = "PS";
                    mask.sprite = msp_mask.sprites[3];
                    break;

                case CmdBaseType.SKILL:
                    pre = "SKILL";
                    mask.sprite = msp_mask.sprites[2];
                    break;

                default:
                    pre = "TROOP";
                    mask.sprite = msp_mask.sprites[0];
                    break;
            }
        }

        if (last_selected != cmn_btn.selected)
        {
            change_cmn_btn_bg = true;
        }
        last_selected = cmn_btn.selected;

        if (change_cmn_btn_bg)
        {
            msp_ring.setSprite(pre, true);

            if (cmn_btn.selected)
            {
                pre = pre + "_SEL";

                num_hint_bg_msp.setSprite(5);
                num_hint_bar_msp.setSprite(1);
            }
            else
            {
                int bg_index = 1;

                pre = pre + "_" + bg_index;

                num_hint_bg_msp.setSprite(bg_index - 1);
                num_hint_bar_msp.setSprite(0);
            }

            bg_namedmsp.setSprite(pre);
        }
    }

    /// <summary>
    /// Puts the sprites into the unselected TROOP look. It leaves last_cmd_type and last_selected
    /// untouched, so a following UpdateBG redraws only if the type or selection differs from what
    /// UpdateBG last saw.
    /// </summary>
    public void ResetBG()
    {
        string k = "TROOP_1";
        msp_ring.setSprite(k, true);
        num_hint_bg_msp.setSprite(0);
        bg_namedmsp.setSprite(k);

        mask.sprite = msp_mask.sprites[0];
    }

    public void SetIcon(Sprite sp, bool nativeSize = false)
    {
        // Without a sprite the icon is hidden and the command's display name goes into the centre
        // text instead, using the same data order as UpdateBG. A bare static command gets a
        // leading line break. With no command data the centre text is left as it was.
        if (sp == null)
        {
            main_icon.gameObject.SetActive(false);

            if (cmn_btn.data_cmd != null)
                SetPrice2(cmn_btn.data_cmd.sd.display_name);
            else
            if (cmn_btn.data_sdcmd != null)
                SetPrice2("\n" + cmn_btn.data_sdcmd.display_name);
            else
            if (cmn_btn.data_item != null && cmn_btn.data_item.sd_cmd != null)
                SetPrice2(cmn_btn.data_item.sd_cmd.display_name);

            return;
        }

        SetPrice2Off();
        main_icon.gameObject.SetActive(true);

       

        //先做每幀狀態檢查是否有重設
        if(last_sp==sp)
        {
            return;
        }
        // last_sp is not cleared when the icon is hidden, so showing the same sprite again only
        // re-enables the object, which still holds it.
        last_sp = sp;

        //再來看是不是有要做native size

        main_icon.sprite = sp;

        if (nativeSize)
        {
            main_icon.SetNativeSize();
        }
    }

    public void SetIconSp(ICON_BIG_TYPE ind, int col_ind=0, bool navtive_size=true)
    {
        if (ind == ICON_BIG_TYPE.NONE)
        {
            icon_msp_sp.gameObject.SetActive(false);
            return;
        }
        icon_msp_sp.gameObject.SetActive(true);
        icon_msp_sp.setSprite((int)ind, navtive_size);
    }

    public void SetMainBar(float v)
    {
        main_bar.value = v;
    }

    //清空+淡出
    public void SlashMainBar()
    {
        main_bar.value = 0;

        var col = Color.white;
        col.a = 0.7f;
        var img = main_bar.GetComponent<Image>();
        img.color = col;

        col.a = 0f;

        img.DOColor(col, 0.2f);
    }

    public void SetNumHintBar(float v)
    {
        num_hint.gameObject.SetActive(true);
        num_hint_bar.fillAmount = v;
    }

    public void SetNumHintText(string str)
    {
        num_hint.gameObject.SetActive(true);
        num_hint_txt.text = str;
    }

    public void SetNumHintOff()
    {
        num_hint.gameObject.SetActive(false);
    }

    public void SetIconFade(float v)
    {
        //先做每幀狀態檢查是否有重設
        if (last_SetIconFade == v)
        {
            return;
        }
        last_SetIconFade = v;

        var col = Color.white;
        col.a = v;
        main_icon.color = col;
    }

    public void DanceScale()
    {
        // Two tweens act on the same transform: up to 1.05 times base_scale in 0.05 s, then back
        // to base_scale over 0.1 s after a 0.05 s delay, a 0.15 s bounce in all.
        transform.DOScale(cmn_btn.base_scale * 1.05f, 0.05f);
        transform.DOScale(cmn_btn.base_scale * 1.00f, 0.1f).SetDelay(0.05f);
    }


    public void SetPrice(string content)
    {
        txt_price.gameObject.SetActive(true);
        txt_price.text = content;
    }
    public void SetPriceOff()
    {
        txt_price.text = "";
    }
    public void SetPrice2(string content)
    {
        txt_center.gameObject.SetActive(true);
        txt_center.text = content;
    }
    public void SetPrice2Off()
    {
        txt_center.text = "";
    }
    public bool is_rinning
    {
        get { return ring.gameObject.activeSelf; }
    }
    public void StartRingFx()
    {
        ring.gameObject.SetActive(true);
        // Killing the running tweens on both transform and image keeps repeated calls from
        // stacking loops. Scale and alpha are then reset to 1 before the loops start.
        ring.transform.DOKill();
        ring.DOKill();
        ring.transform.localScale = Vector3.one;
        ring.DOFade(1f, 0f);
        // Both loops restart every 0.75 s, so each cycle the ring grows from 1 to 3 times its size
        // while fading out. A loop count of -1 runs until killed.
        ring.transform.DOScale(3f, 0.75f).SetLoops(-1, LoopType.Restart);
        ring.DOFade(0f, 0.75f).SetLoops(-1, LoopType.Restart);
    }
    public void StopRingFx()
    {
        ring.gameObject.SetActive(false);
    }
    //當成switch frame
    public void SetAsSwitch()
    {
        sw_cycle_def.gameObject.SetActive(true);
    }
    public void SetSwitchOff()
    {
        sw_cycle.gameObject.SetActive(false);
        sw_cycle_def.gameObject.SetActive(false);
    }
    public void SetAsSWActivated()
    {
        sw_cycle.gameObject.SetActive(true);
        sw_cycle_def.gameObject.SetActive(false);
    }
    public void SetAsSWDetactivated()
    {
        sw_cycle.gameObject.SetActive(false);
        sw_cycle_def.gameObject.SetActive(true);
    }
    public void SetOutlineOff()
    {
    }
    public void SetOutline(Color? col = null)
    {
    }

    public void SetBotText(string str)
    {

        txt_name.gameObject.SetActive(true);
        txt_name.text = str;
    }
    public void SetBotTextOff()
    {
        txt_name.gameObject.SetActive(false);
    }

    public void SetAllOff()
    {
        ResetBG();

        // SetIcon(null) writes the display name into the centre text, and SetPrice2Off below
        // clears it again, so the two must keep this order.
        SetIcon(null);
        SetIconSp(ICON_BIG_TYPE.NONE);
        SetNumHintOff();

        SetMainBar(0.01f);

        SetPriceOff();
        SetPrice2Off();

        SetBotTextOff();
        SetOutlineOff();

        SetSwitchOff();
    }
}
