/*
 * Shows a percentage bar, and uses DOTween to fade an activation overlay in and out.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_LEVEL_SP_2_5 : UI_LEVEL_SP_UI
{
    public Image bg_activate;
    public Image bar_progress;
    public TextMeshProUGUI txt;
   


    public void SetProgress(float value01)
    {
        bar_progress.fillAmount = value01;
        // Rounds to a whole percent, so 0.456 shows 46%.
        txt.text = (value01 * 100).ToString("0") + "%";
    }

    public void SetActicate(float duration)
    {
        StartCoroutine(proc_Activate(duration));
    }

    IEnumerator proc_Activate(float duration)
    {
        // Alpha is forced to 0 so the fade-in always starts from clear. After the given duration,
        // the overlay fades out over 0.5 s.
        bg_activate.DOFade(0,0);
        bg_activate.DOFade(1, duration);

        yield return new WaitForSeconds(duration);

        bg_activate.DOFade(0, 0.5f);
    }
}
