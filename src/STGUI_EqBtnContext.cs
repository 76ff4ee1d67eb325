/*
 * Fills and toggles a tooltip panel for the selected command button, or for any title and text
 * passed in. Clicking the panel deselects the button in STG and hides it again.
 */
using UnityEngine;

public class STGUI_EqBtnContext : MonoBehaviour
{
	public TMPro.TextMeshProUGUI text_title;
	public TMPro.TextMeshProUGUI text_des;
	CMN_BTN cur_btn;

	public void SetBtn(CMN_BTN _btn)
	{
		cur_btn = _btn;
		// A null button hides the panel and returns early; it is stored first, so cur_btn becomes
		// null too.
		if ((cur_btn == null))
		{
			gameObject.SetActive(false);
			return;
		}

		SD_Cmd sd = null;
		switch (cur_btn.data_type)
		{
			case CMN_BTN.DataType.EQ:
				EqCmd cmd = cur_btn.data_cmd;
				sd = cmd.sd;
				text_title.text = sd.display_name;
				text_des.text = "";

				// 未解锁的情况需要加入解锁条任务
				if (cmd.IsCMDUsable(true) == EqCmd.CMDUsableResult.LOCKED)
				{
					text_des.text = ConstData.Wrap_OrangeLight(cmd.tech_req_text);
				}

				text_des.text += "\n" + SuperObjectString.GetDisplayDes(cmd);
				break;
			case CMN_BTN.DataType.SD:
				sd = cur_btn.data_sdcmd;
				text_title.text = sd.display_name;
				text_des.text = sd.display_des;
				break;
		}

		// A data type other than EQ or SD leaves the previous texts in place, but the panel is
		// still shown.
		gameObject.SetActive(true);
	}

	public void SetContext(string title, string des)
	{
		gameObject.SetActive(true);
		text_title.text = title;
		text_des.text = des;
	}

	public void CloseContext()
	{
		gameObject.SetActive(false);
	}

	public void OnClk_Panel()
	{
		// 取消选中，并隐藏context disable
		SingletonCMN<SFX>.self.Play(SFX.lib.ac_menu_click, SoundChannel.UI_LOW, true);
		STG.self.SelectButton(null);
		gameObject.SetActive(false);
	}
}
