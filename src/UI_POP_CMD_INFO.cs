/// <summary>
/// Shows a command in cmd_panel. The command is either an existing EqCmd or an SD_Cmd converted
/// with CmdPurpose.NONE. Both Show overloads hide the action button. SetBtn relabels the button,
/// reveals it and leaves the given handler as its only listener.
/// </summary>
public class UI_POP_CMD_INFO : UI_WINDOW
{
	public UI_CMD_SCREEN cmd_panel;
	public EqCmd eq;
	public TMPro.TextMeshProUGUI btn_text;
	public UnityEngine.UI.Button btn;
	public void Show(EqCmd eq_)
	{
		Show();
		cmd_panel.Show(eq_, false);
		eq = eq_;
		btn.gameObject.SetActive(false);
	}
	public void Show(SD_Cmd _sd)
	{
		eq = EqCmd.CreateFromEqSD(_sd, CmdPurpose.NONE);
		Show();
		cmd_panel.Show(eq, true);
		btn.gameObject.SetActive(false);
		
	}
	public void SetBtn(string text, UnityEngine.Events.UnityAction on_click)
	{
		btn_text.text = text;
		btn.gameObject.SetActive(true);
		btn.onClick.RemoveAllListeners();
		btn.onClick.AddListener(on_click);
	}
}
