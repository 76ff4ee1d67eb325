/*
 * Pause window of the main menu. It shows the application version, stacks the option and help
 * windows, runs purchase restore, opens the debug popup, or quits.
 */
using TMPro;
using UnityEngine;

public class UI_MAIN_PAUSE : UI_WINDOW
{
	public TextMeshProUGUI txt_version;

	void Start()
	{
		txt_version.text = Application.version;
	}

	public void OnBtn_Option()
	{
		UI_POP_OPTION p = UI_Manager.self.StackWindow<UI_POP_OPTION>("pop_option");
		p.Show();
	}

	public void OnBtn_help()
	{
		UI_POP_HELP p = UI_Manager.self.StackWindow<UI_POP_HELP>("pop_help");
		p.Show();
	}

    public void OnBtn_Restore()
    {
        PurchaseHelper.self.Restore();
    }

    public void OnBtn_Debug()
    {
        UI_Manager.self.popup_debug.Show();
    }

	public void OnBtn_Quit()
	{
		Application.Quit();
	}
}
