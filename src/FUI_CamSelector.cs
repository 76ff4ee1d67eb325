/*
 * Moves the selector onto a unit and restarts its animation. It kills older tweens, snaps to scale
 * 2, shrinks to 1.5, then pulses between 1.5 and 1.7. Hide just deactivates it.
 */
using DG.Tweening;
using UnityEngine;

public class FUI_CamSelector : MonoBehaviour
{
    public void Focus(STG_Unit u)
    {
        gameObject.SetActive(true);
        transform.position = u.transform.position;
        DOTween.Kill(transform);
        transform.DOScale(2.0f, 0f);
        transform.DOScale(1.5f, 0.5f);
        transform.DOScale(1.7f, 1f).SetDelay(0.5f).SetLoops(-1, LoopType.Yoyo);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
