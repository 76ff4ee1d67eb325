/*
 * Hero shortcut button that refreshes every frame from the campaign menu's current hero. It shows
 * the portrait and saved level and sets a click callback that opens that hero's tech tree window,
 * followed by a bounce.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_Hero_Btn : MonoBehaviour
{
    public SD_Hero sdf;
    public Image protrait;
    public TextMeshProUGUI txt_level;
    public float base_scale = 1f;
    public Action<UI_Hero_Btn> cb_click;

    private void Update()
    {
        Render();
    }

    public void Render()
    {
        // Nothing is drawn until CPMENU.cpscript exists.
        if (CPMENU.cpscript == null)
        {
            return;
        }
        sdf = CPMENU.cpscript.heroData.sd_hero;
        protrait.sprite = sdf.GetIconHex();
        var savedhero = GlobalObject.self.AcquireData_Hero(sdf.name);
        txt_level.text = savedhero.hero_level.ToString() ?? "";

        // Rebuilt on every Render, so the callback always names the current hero.
        cb_click = (btn) =>
        {
            UI_Manager.self.OpenWindow("UI_TECH_TREE_" + sdf.name);
        };
    }

    public void Btn_Click()
    {
        cb_click?.Invoke(this);
        DanceScale();
    }

    public void DanceScale()
    {
        transform.DOScale(base_scale * 1.05f, 0.05f);
        transform.DOScale(base_scale * 1.00f, 0.1f).SetDelay(0.05f);
    }
}
