/*
 * Achievement-complete toast. After opening, it waits half a second, measures its laid-out height,
 * slides down by that height, holds, slides back and hides, all without a close sound. SetData
 * fills the icon, name and description from an Achievement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class UI_POP_ACH : UI_WINDOW
{
    public Image img_icon;
    public TextMeshProUGUI txt_name;
    public TextMeshProUGUI txt_des;
    RectTransform rect_transform;
    public override void Show(bool sfx = true)
    {
        base.Show(sfx);
        rect_transform = gameObject.GetComponent<RectTransform>();
        // Started after base.Show because the base Show stops all coroutines; started earlier,
        // this one would be cancelled.
        StartCoroutine(WaitThenHide());
    }

    private float height;

    IEnumerator WaitThenHide()
    {
        yield return new WaitForSeconds(0.5f);
        // Layout is rebuilt before height is read, so the slide distance matches the current text.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rect_transform);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rect_transform);
        height = rect_transform.rect.height;
        // The slide takes 1 second of the 2 second wait, so the toast stays fully down for about 1
        // second.
        rect_transform.DOAnchorPosY(-height, 1);
        yield return new WaitForSeconds(2);
        rect_transform.DOAnchorPosY(0, 1);
        yield return new WaitForSeconds(2);
        Hide();
    }

    public override void Hide(bool sfx = true)
    {
        // Always passes false, so the toast never plays the close sound.
        base.Hide(false);
    }

    public void SetData(Achievement ach)
    {
        img_icon.sprite = ach.sd.GetIcon(true);
        txt_name.text = ach.sd.display_name + SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI","text_ach_complete");
        txt_des.text = ach.sd.des;
    }
}
