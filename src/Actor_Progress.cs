/*
 * Shows a progress value. With an Animator, it fires the OnChange trigger and sets BarValue capped
 * at 0.99. Without one, it writes the value straight to the bar's fillAmount.
 */
using UnityEngine;
using UnityEngine.UI;

public class Actor_Progress : MonoBehaviour
{
    public Image bar;

    [Tooltip("值改变时的动画(Trigger:OnChange)")]
    public Animator ani;

    public void SetProgress(float value)
    {
        if (ani != null)
        {
            ani.SetTrigger("OnChange");

            if (value >= 1)
                value = 0.99f;
            ani.SetFloat("BarValue", value);
        }
        else
            bar.fillAmount = value;
    }
}
