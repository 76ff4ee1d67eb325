/*
 * Boss health bar. Show binds a unit, and in bind mode Update copies its HP percent into the bar
 * each frame, hiding the bar when the unit is gone or dead. The overloaded Show and Set switch to
 * manual mode, where text and fill come from the caller. Clicking moves the camera to the bound
 * unit.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_STG_BOSS_HP : MonoBehaviour
{
	public MulSp msp_icon;

	public TextMeshProUGUI txt_name;

	public Image bar;

	private bool reg_init_pos;

	private bool bind_unit_mode;

	private Vector3 init_pos;

	private STG_Unit focus_unit;

	private float timer = 2f;

	public void Show(STG_Unit target_unit)
	{
		base.gameObject.SetActive(value: true);
		focus_unit = target_unit;
		RectTransform component = GetComponent<RectTransform>();
		// Kills any running shake and restores the anchored position saved on the first Show.
		// Repeated shakes therefore always start from the original spot instead of drifting.
		base.transform.DOKill();
		if (!reg_init_pos)
		{
			reg_init_pos = true;
			init_pos = component.anchoredPosition;
		}
		else
		{
			component.anchoredPosition = init_pos;
		}
		txt_name.text = target_unit.sd.display_name;
		component.DOShakeAnchorPos(0.2f, 10f);
		timer = 2f;
		bind_unit_mode = true;
	}

	public void Show(STG_Unit target_unit, string content, float percent)
	{
		Show(target_unit);
		txt_name.text = content;
		bar.fillAmount = percent;
		// Runs after the base Show so the manual text and fill overwrite the unit's name and leave
		// bind mode off.
		bind_unit_mode = false;
	}

	public void Set(string content, float percent)
	{
		txt_name.text = content;
		bar.fillAmount = percent;
		bind_unit_mode = false;
	}

	private void Update()
	{
		if (bind_unit_mode)
		{
			if (focus_unit != null && !focus_unit.dead)
			{
				bar.fillAmount = focus_unit.cur_hp_percent;
			}
			else
			{
				base.gameObject.SetActive(value: false);
			}
		}
	}

	public void Close()
	{
		base.gameObject.SetActive(value: false);
	}

	public void OnClk()
	{
		if (focus_unit != null)
		{
			// Pans the camera to the unit over 0.5s.
			STG.self.cam.LookAt(focus_unit.transform.position, 0.5f, null);
		}
	}
}
