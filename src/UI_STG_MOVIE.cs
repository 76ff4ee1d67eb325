/*
 * Full-screen overlay that fades in on Show and fades out on Hide after an optional delay, then
 * deactivates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class UI_STG_MOVIE : MonoBehaviour
{
    public CanvasGroup cg;

    public void Show () {
        gameObject.SetActive(true);
        cg.alpha = 0f;
        cg.DOFade(1, 0.5f);

        // Stops any pending hide, so a Show that follows a Hide is not switched off by it.
        StopAllCoroutines();
    }

    public void Hide (float delay = 0) {
        // Unity can't start a coroutine on an inactive object, so Hide is skipped when already
        // hidden.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(proc_Hide(delay));
        }
    }
    IEnumerator proc_Hide (float delay) {
        yield return new WaitForSeconds(delay);
        cg.DOFade(0, 0.2f);
        yield return new WaitForSeconds(0.2f);
        gameObject.SetActive(false);
    }
}
