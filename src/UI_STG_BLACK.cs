/*
 * Fades a full-screen image in and out.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_STG_BLACK : MonoBehaviour
{
	public Image img;

	/// <summary>
	/// Fades to opaque, either at once or from zero over 0.5s. It stops a pending hide coroutine,
	/// so Show after Hide keeps the image up.
	/// </summary>
	public void Show(bool instant = false)
	{
		base.gameObject.SetActive(true);
		if (instant)
		{
			DOTweenModuleUI.DOFade(img, 1f, 0f);
		}
		else
		{
			DOTweenModuleUI.DOFade(img, 0f, 0f);
			DOTweenModuleUI.DOFade(img, 1f, 0.5f);
		}
		StopAllCoroutines();
	}

	public void Hide(float delay = 0f)
	{
		StartCoroutine(proc_Hide(delay));
	}

	/// <summary>
	/// Waits the delay, fades out over 0.3s, then deactivates.
	/// </summary>
	private IEnumerator proc_Hide(float delay)
	{
		yield return new WaitForSeconds(delay);
		DOTweenModuleUI.DOFade(img, 0f, 0.3f);
		yield return new WaitForSeconds(0.3f);
		base.gameObject.SetActive(false);
	}
}
