/*
 * Single-page help window showing the sprite and display name for one key, taken from
 * UI_POP_HELP's lookups. It pauses STG under "POP_HELP_TUT" while shown and releases the pause on
 * hide.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_POP_HELP_TUT : UI_WINDOW
{
	public Image img;
	public TextMeshProUGUI txt_title;

	public void Show(string link_name){
		base.Show(true);
		if(STG.self != null)
			STG.self.Pause("POP_HELP_TUT");
		ShowPage(link_name);
	}

	private void ShowPage(string link_name){
		img.sprite = UI_POP_HELP.GetHelpSp(link_name);
		txt_title.text = UI_POP_HELP.GetHelpDisplayName(link_name);
	}

	public override void Hide(bool sfx = true){
		base.Hide(sfx);
		if(STG.self != null)
			STG.self.UnPause("POP_HELP_TUT");
	}
}
