/*
 * Countdown panel: Show fades the canvas group in from zero over 0.5s and cancels a pending hide.
 * SetText updates the label, and Hide waits its delay, fades out over 0.3s and deactivates.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_STG_COUNTDOWN : MonoBehaviour
{
	public CanvasGroup cg;

	public TextMeshProUGUI txt;

	public void Show()
	{
		base.gameObject.SetActive(value: true);
		cg.alpha = 0f;
		DOTweenModuleUI.DOFade(cg, 1f, 0.5f);
		StopAllCoroutines();
	}

	public void SetText(string content)
	{
		txt.text = content;
	}

	public void Hide(float delay = 0f)
	{
		StartCoroutine(proc_Hide(delay));
	}

	private IEnumerator proc_Hide(float delay)
	{
		yield return new WaitForSeconds(delay);
		DOTweenModuleUI.DOFade(cg, 0f, 0.3f);
		yield return new WaitForSeconds(0.3f);
		base.gameObject.SetActive(false);
	}
}
