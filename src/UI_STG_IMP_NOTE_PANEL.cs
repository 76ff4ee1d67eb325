/*
 * Animated notice panel. It scales down from 2x while fading in, then shrinks and fades out after
 * 5 seconds, and destroys itself at 5 seconds. The danger flag picks variant 1 of its colours and
 * sprite, and normal uses variant 0.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class UI_STG_IMP_NOTE_PANEL : MonoBehaviour
{
    public TextMeshProUGUI txt_des;
    public CanvasGroup cg;
    public MulColor mc_text;
    public MulColor mc_text2;
    public MulSp msp;

    public void Show (string title, string content, bool is_danger) {
        RectTransform rt = GetComponent<RectTransform>();
        transform.DOScale(2f, 0f);
        transform.DOScale(1f, 0.5f);
        cg.DOFade(0, 0);
        cg.DOFade(1, 0.5f);
        transform.DOScale(0, 0.3f).SetDelay(5f);
        cg.DOFade(0, 0.3f).SetDelay(5f);

        txt_des.text = content;
        // Only mc_text is checked for null; mc_text2 and msp are used directly.
        if (mc_text != null)
        {
            mc_text.setColor(is_danger ? 1 : 0);
        }
        mc_text2.setColor(is_danger ? 1 : 0);
        msp.setSprite(is_danger ? 1 : 0, true);

        Destroy(gameObject, 5f);
    }
}
