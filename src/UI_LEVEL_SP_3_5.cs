/*
 * Shows a timer and a row of slot icons with three looks: 0 idle, 1 warning and 2 completed.
 * SetState stores the completed count so the launch coroutine can redraw the row when its warning
 * starts and when it ends. DoLaunch and DoReset each stop all coroutines on the component before
 * starting their own.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_LEVEL_SP_3_5 : UI_LEVEL_SP_UI
{
    public TextMeshProUGUI txt_timer;
    public Image img_timer;
    public List<MulSp> list_msp;

    bool is_warning = false;
    int last_completed_num = 0;
    /// <summary>
    /// Starts every slot at sprite 0 before any state arrives.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < list_msp.Count; i++)
        {
            SetStateByIndex(i, 0);
        }
    }

    public void SetStateByIndex(int index, int state)
    {
        list_msp[index].setSprite(state);
    }

    public void SetTimerText(string value)
    {
        txt_timer.text = value;
    }

    /// <summary>
    /// Completed slots always show sprite 2. The remaining slots show sprite 1 during a warning and
    /// sprite 0 otherwise.
    /// </summary>
    public void SetState(int completed_num)
    {
        last_completed_num = completed_num;
        for (int i = 0; i < list_msp.Count; i++)
        {
            if (i < completed_num)
            {
                SetStateByIndex(i, 2);
            }
            else
            {
                if (is_warning)
                    SetStateByIndex(i, 1);
                else
                    SetStateByIndex(i, 0);
            }
        }
    }

    public void DoLaunch(float time)
    {
        StopAllCoroutines();
        StartCoroutine(proc_Lauch(time));
    }
    IEnumerator proc_Lauch(float time)
    {
        is_warning = true;
        SetState(last_completed_num);

        yield return new WaitForSeconds(time);

        is_warning = false;
        SetState(last_completed_num);

    }

    public void DoReset(float time = 0)
    {
        StopAllCoroutines();
        StartCoroutine(proc_DoReset(time));
    }
    IEnumerator proc_DoReset(float time)
    {
        float TIME_SLASH = 0.2f;

        // Durations under 0.5 s, including the default 0, become 0.2, so the white tween then runs
        // for zero seconds. A time of 1 gives green over 0.2 s, then white over 0.8 s.
        if (time < 0.5f) time = TIME_SLASH;
        img_timer.DOColor(Color.green, TIME_SLASH);
        yield return new WaitForSeconds(TIME_SLASH);
        img_timer.DOColor(Color.white, time - TIME_SLASH);
    }
}
