/*
 * Level-selection button showing a level icon and an optional reward icon. RenderLevel binds it,
 * and selecting it runs the stored callback and then switches its own visuals to the selected
 * state.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UI_LEVELINFO_SW_BTN : MonoBehaviour
{
	public Image icon_level;
	public Image icon_reward;



	public Button btn;
	public MulSp btn_msp;
	public MulColor mc_icon;

	public System.Action EVENT_SELECT;

	/// <summary>
	/// Missing references are filled from this object or its children.
	/// </summary>
	public void OnEnable()
	{
		if (!btn)
		{
			btn = GetComponent<Button>();
		}

		if (!btn_msp)
		{
			btn_msp = GetComponentInChildren<MulSp>();
		}
	}



	public void RenderLevel(LevelData ld,System.Action on_select)
	{
		icon_level.sprite = ld.sd_level.GetLevelIcon();
		
		// The reward icon is hidden when the level has no reward.
		if (ld.level_reward == null)
		{
			icon_reward.gameObject.SetActive(false);
		}
		else if(ld.level_reward!=null)
		{
			icon_reward.gameObject.SetActive(true);
			icon_reward.sprite = ld.level_reward.GetSp(false);
		}


		
		if (btn)
		{
			// Listeners are cleared first so repeated renders do not stack Selecte calls.
			btn.onClick.RemoveAllListeners();
			btn.onClick.AddListener(Selecte);
		}
		EVENT_SELECT = on_select;
	}

	/// <summary>
	/// The event runs before the visuals change, so a handler that deselects every button still
	/// leaves this one shown as selected.
	/// </summary>
	public void Selecte()
	{
		
		EVENT_SELECT?.Invoke();
		btn_msp?.setSprite(1, false);
		mc_icon?.setColor(1);
		UI_Tool_Libiary.DanceScale(transform, 0.95f, 0.1f);
		SFX.self.Play(SFX.lib.ac_menu_click, SoundChannel.UI);
	}

	public void DeSelecte()
	{
		btn_msp?.setSprite(0, false);
		mc_icon?.setColor(0);
	}


}
