/*
 * One row of mission or warning text with an optional icon that is hidden when there is no sprite.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_STG_BOSS_ITEM : MonoBehaviour
{
	/// <summary>
	/// Set on timed warning rows; UI_STG_BOSS_TEXT uses it to find where to insert sub-mission
	/// rows.
	/// </summary>
	public bool is_warning;

	public TextMeshProUGUI txt;

	public Image icon;

	public void RenderNode(string content, Sprite sp = null)
	{
		txt.text = string.Format("{0}", content);
		if (sp == null)
		{
			icon.gameObject.SetActive(value: false);
		}
		else
		{
			icon.gameObject.SetActive(value: true);
			icon.sprite = sp;
		}
	}

	/// <summary>
	/// Picks the time suffix from the numbers. time_left &lt;= -1 gives no suffix; a positive
	/// time_total formats it with ConstData.GetTimeString; otherwise time_left is rounded, so 12.6
	/// shows as "13".
	/// </summary>
	public void RenderNode(string content, MapNode node, float time_left, float time_total)
	{
		if (time_left <= -1f)
		{
			txt.text = string.Format("{0}", content);
		}
		else if (time_total > 0f)
		{
			txt.text = string.Format("{0} ({1})", content, ConstData.GetTimeString(time_left));
		}
		else
		{
			txt.text = string.Format("{0} ({1})", content, time_left.ToString("0"));
		}
		Sprite node_sp = null;
		// The icon comes from the node's mini icon, and a missing node or sprite hides it.
		if (node != null && node.icon_mini != null)
		{
			node_sp = node.icon_mini.GetSprite();
		}
		if (node_sp == null)
		{
			icon.gameObject.SetActive(value: false);
		}
		else
		{
			icon.gameObject.SetActive(value: true);
			icon.sprite = node_sp;
		}
	}
}
