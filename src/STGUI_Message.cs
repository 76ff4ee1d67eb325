/*
 * Shows stacked hint bars. Each new hint slides 55 units up into a slot 75 units below the
 * previous one, fades out after 3 s and is destroyed at 5 s. The container moves up 75 units per
 * hint so the newest bar stays in view. A hint identical to the one just before it is dropped.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class STGUI_Message : MonoBehaviour
{
	public GameObject tp_hintbar;
	float cell = 75;
	int total_hint = 0;

	string last_hint = "";

	public void AddMessage(string str)
	{
		// 如果是重复两次的，直接抛弃
		if (last_hint == str)
		{
			return;
		}
		last_hint = str;

		GameObject go = GameObject.Instantiate(tp_hintbar, transform);
		go.SetActive(true);
		go.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = str;
		// For example, the third hint has total_hint = 2, so posy = -80. It starts at -135, and
		// the container then moves to 3 × 75 = 225.
		float posy = -total_hint * cell + 70;

		RectTransform rt = go.GetComponent<RectTransform>();
		rt.anchoredPosition = new Vector2(30, posy - 55);
		rt.DOAnchorPosY(posy, 0.3f);

		go.GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetDelay(3f);
		GameObject.Destroy(go, 5f);
		total_hint++;

		GetComponent<RectTransform>().DOAnchorPosY(total_hint * cell, 0.5f);
	}

	IEnumerator reduceByTime(float time)
	{
		yield return new WaitForSeconds(time);
		total_hint--;
		if (total_hint == 0)
		{
			GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		}
	}
}
