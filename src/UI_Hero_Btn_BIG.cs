/*
 * Large hero selection button. SetData loads a hero's portrait, lock state and level from saved
 * data. Clicks call the externally set cb_click and then bounce the button.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_Hero_Btn_BIG : MonoBehaviour
{
    public SD_Hero sdf;
    public Image protrait;
    public MulSp msp_bg;
    public Image img_lock;
    public TextMeshProUGUI txt_level;

    public float base_scale = 1f;
    public Action<UI_Hero_Btn_BIG> cb_click;

    public void SetData(SD_Hero sdf_)
    {
        sdf = sdf_;
        protrait.sprite = sdf.GetIconHex();
        var savedhero = GlobalObject.self.AcquireData_Hero(sdf.name);
        SetUnlocked(savedhero.unlocked);
        SetLevel(savedhero.hero_level);
    }

    public void SetSelected(bool b)
    {
        // Background sprite 1 marks the selected hero and 0 the others.
        msp_bg.setSprite((b ? 1 : 0));
    }

    void SetUnlocked(bool b)
    {
        // A locked hero fades to half alpha over 0.1 s and shows the lock icon.
        protrait.DOFade((b ? 1f : 0.5f), 0.1f);
        img_lock.gameObject.SetActive(!b);
    }

    void SetLevel(int value)
    {
        txt_level.gameObject.SetActive(true);
        txt_level.text = value.ToString();
    }

    public void SetLevelOff()
    {
        txt_level.gameObject.SetActive(false);
    }

    public void Btn_Click()
    {
        cb_click?.Invoke(this);
        DanceScale();
    }

    public void DanceScale()
    {
        // Scales to 1.05 times base_scale in 0.05 s, then back over 0.1 s.
        transform.DOScale(base_scale * 1.05f, 0.05f);
        transform.DOScale(base_scale * 1.00f, 0.1f).SetDelay(0.05f);
    }
}
