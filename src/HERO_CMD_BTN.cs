/*
 * Draws a hero button and refreshes it every frame, because Update calls Render. Render takes the
 * hero either from the running stage's temporary hero or from the menu script, then sets the icon,
 * its fade and the cooldown bar from it. The setters remember the last value they applied, so
 * repeated per-frame calls with an unchanged fade or fill do nothing, and an unchanged sprite is
 * not reassigned. Clicks and repeat clicks are passed to two public callbacks.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HERO_CMD_BTN : CMN_BTN
{
    public CP_HeroData heroData;

    public System.Action EVENT_ONCLICK;
    public System.Action EVENT_ONDOUBLECLICK;

    public Image backDrop;
    public Image main_icon;
    public Image main_bar;


    public Image num_hint;
    public TextMeshProUGUI num_hint_txt;

    public MulSp msp_pad;
    public MulColor mc_num_pad;

    public Image exp_bar;

    private Sprite last_sp;

    public enum DOT_STATE
    {
        EMPTY = 0,
        SLOT,
        READY
    }

    public override void Render()
    {
        base.Render();
        EqCmd_HERO heroCmd = null;
        // Only the stage path yields the hero's command unit. The menu path leaves heroCmd null,
        // so the icon is drawn fully opaque with a full bar.
        if (STG.self != null && STG.level_data.temp_hero != null)
        {
            heroData = STG.level_data.temp_hero;
            heroCmd = (EqCmd_HERO)heroData.cmd_hero_unit;
        }
        else if (CPMENU.cpscript != null)
        {
            heroData = CPMENU.cpscript.heroData;
        }
        if (heroData == null)
        {
            return;
        }

        SetIconFade(1f);
        // While the command has no hero present, the icon is half transparent and the bar shows
        // the charger's cooldown divided by 100. For example, cur_cd 40 gives a fill of 0.4.
        if (heroCmd != null && !heroCmd.state_has_hero)
        {
            SetIconFade(0.5f);
            SetMainBar(heroCmd.charger.cur_cd / 100f);
        }
        else
        {
            SetIconFade(1f);
            SetMainBar(1f);
        }

        SD_Cmd sd_cmd = SDBase<SD_Cmd>.dic[heroData.sd_hero.cmd_leader];
        SetIcon(sd_cmd.GetIconSp());
    }

    public override void Update()
    {
        base.Update();
        Render();
    }

    public override void SetRaycastTarget(bool v)
    {
        backDrop.raycastTarget = v;
    }

    /// <summary>
    /// Starts at -1, so the first call with any fill from 0 to 1 is never skipped by the equality
    /// check.
    /// </summary>
    private float last_SetMainBar = -1;
    public void SetIcon(Sprite sp, bool nativeSize = true)
    {
        if (sp == null)
        {
            main_icon.gameObject.SetActive(false);
            return;
        }
        else
        {
            main_icon.gameObject.SetActive(true);
        }
        if (last_sp == sp)
        {
            return;
        }


        last_sp = sp;
        main_icon.sprite = sp;
        if (nativeSize)
        {
            main_icon.SetNativeSize();
        }
    }

    public void SetMainBar(float v)
    {
        if (last_SetMainBar == v)
        {
            return;
        }
        last_SetMainBar = v;

        if (v == 1f)
        {
            main_bar.gameObject.SetActive(false);
        }
        else
        {
            main_bar.gameObject.SetActive(true);
        }
        main_bar.fillAmount = v;
    }

    public void SetNumHint(string str)
    {
        num_hint_txt.text = str;
        num_hint.gameObject.SetActive(true);
    }

    /// <summary>
    /// Starts at 0, so a first call of SetIconFade(0) is skipped and leaves the icon colour as the
    /// Image already had it.
    /// </summary>
    private float last_SetIconFade = 0f;
    public void SetIconFade(float v)
    {
        if (last_SetIconFade == v)
        {
            return;
        }
        last_SetIconFade = v;
        var c = Color.white;
        c.a = v;
        main_icon.color = c;
    }

    public void DanceScale()
    {
        // Grows to 105% of base_scale over 0.05 s; the second tween waits 0.05 s and then returns
        // to base_scale over 0.1 s.
        transform.DOScale(base_scale * 1.05f, 0.05f);
        transform.DOScale(base_scale * 1f, 0.1f).SetDelay(0.05f);
    }

    public void SetExpBar(float v)
    {
        exp_bar.fillAmount = v;
    }

    protected override void OnClick()
    {
        EVENT_ONCLICK?.Invoke();
    }

    protected override void OnReclick()
    {
        EVENT_ONDOUBLECLICK?.Invoke();
    }
}
