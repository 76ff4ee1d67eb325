/*
 * Keeps a list of mission and warning rows under this transform. The main mission row is fixed,
 * while sub-mission and warning rows are created from inactive templates on first use. They are
 * stored in dic_txts under the caller's tag and later reused. Rows are hidden rather than
 * destroyed, so a later call with the same tag shows the same row again. Sub and warning rows
 * share one dictionary, so a tag names only one row.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_STG_BOSS_TEXT : MonoBehaviour
{
	public GameObject part_main;

	public UI_STG_BOSS_ITEM txt_main_msn;

	public GameObject tp_sub_item;

	public GameObject tp_warning_item;

	public Dictionary<object, UI_STG_BOSS_ITEM> dic_txts = new Dictionary<object, UI_STG_BOSS_ITEM>();

	/// <summary>
	/// Templates stay inactive; only clones are switched on.
	/// </summary>
	private void Start()
	{
		part_main.SetActive(value: false);
		tp_sub_item.SetActive(value: false);
		tp_warning_item.SetActive(value: false);
	}

	public void SetMainMSNText(string content, Sprite sp = null)
	{
		part_main.SetActive(value: true);
		txt_main_msn.RenderNode(content, sp);
		RebuildLayout();
	}

	public void SetSubMSNText(string content, object tag, Sprite sp = null)
	{
		if (!dic_txts.ContainsKey(tag))
		{
			// Inserts a new sub row one position above the first child flagged is_warning, or at
			// the top if none is flagged. With a warning at index 4, the clone takes index 3, and
			// the former index-3 child and the warning move to 4 and 5.
			int siblingIndex = 0;
			for (int i = 0; i < base.transform.childCount; i++)
			{
				if (base.transform.GetChild(i).GetComponent<UI_STG_BOSS_ITEM>().is_warning)
				{
					siblingIndex = i - 1;
					break;
				}
			}
			GameObject gameObject = UnityEngine.Object.Instantiate(tp_sub_item, base.transform);
			gameObject.SetActive(value: true);
			gameObject.transform.SetSiblingIndex(siblingIndex);
			UI_STG_BOSS_ITEM component = gameObject.GetComponent<UI_STG_BOSS_ITEM>();
			dic_txts.Add(tag, component);
			RebuildLayout();
		}
		dic_txts[tag].gameObject.SetActive(value: true);
		dic_txts[tag].RenderNode(content, sp);
	}

	/// <summary>
	/// This overload does not set is_warning, so rows created through it do not affect where sub
	/// rows go.
	/// </summary>
	public void SetWarningText(object boss, string content)
	{
		if (!dic_txts.ContainsKey(boss))
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(tp_warning_item, base.transform);
			gameObject.SetActive(value: true);
			UI_STG_BOSS_ITEM component = gameObject.GetComponent<UI_STG_BOSS_ITEM>();
			dic_txts.Add(boss, component);
			RebuildLayout();
		}
		dic_txts[boss].gameObject.SetActive(value: true);
		dic_txts[boss].RenderNode(content);
	}

	public void SetWarningText(object boss, string content, float time_left, float time_total, MapNode node = null)
	{
		if (!dic_txts.ContainsKey(boss))
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(tp_warning_item, base.transform);
			gameObject.SetActive(value: true);
			UI_STG_BOSS_ITEM component = gameObject.GetComponent<UI_STG_BOSS_ITEM>();
			// Only this timed overload marks the row as a warning.
			component.is_warning = true;
			dic_txts.Add(boss, component);
			RebuildLayout();
		}
		dic_txts[boss].gameObject.SetActive(value: true);
		dic_txts[boss].RenderNode(content, node, time_left, time_total);
	}

	public void RemoveWarningText(object boss)
	{
		if (dic_txts.ContainsKey(boss))
		{
			dic_txts[boss].gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Appends the localized, upper-cased "complete" in parentheses to the row's current text. It
	/// passes -1 times so no countdown is added back.
	/// </summary>
	public void DoneWarngingText(object boss, MapNode node = null)
	{
		if (dic_txts.ContainsKey(boss))
		{
			dic_txts[boss].RenderNode(dic_txts[boss].txt.text + "(" + SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "complete").ToUpper() + ")", node, -1f, -1f);
		}
	}

	/// <summary>
	/// Forces an immediate layout pass, twice in a row, so new or resized rows are placed in the
	/// same frame.
	/// </summary>
	public void RebuildLayout()
	{
		LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
		LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
	}
}
