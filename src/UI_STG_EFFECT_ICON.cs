/*
 * Draws one effect's icon with an optional number beside it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_STG_EFFECT_ICON : MonoBehaviour
{
	public Image icon;

	public TextMeshProUGUI num;

	public void Render(Effect e)
	{
		icon.sprite = e.sd.GetIconSp();
		// Layered effects show their layer count, and timed effects show remaining time rounded to
		// whole units. Other effects show sp_num if it has a value and hide the number otherwise.
		// The time type is checked first, so a layered effect never shows sp_num.
		if (e.sd.time_type == EffectTimeType.LAYER || e.sd.time_type == EffectTimeType.LAYER_PASS)
		{
			num.gameObject.SetActive(value: true);
			num.text = e.layer.ToString() ?? "";
		}
		else if (e.sd.time_type == EffectTimeType.TIME_PASS)
		{
			num.gameObject.SetActive(value: true);
			num.text = e.time_left.ToString("0") ?? "";
		}
		else if (e.sp_num.HasValue)
		{
			num.gameObject.SetActive(value: true);
			num.text = e.sp_num.Value.ToString() ?? "";
		}
		else
		{
			num.gameObject.SetActive(value: false);
		}
	}
}
