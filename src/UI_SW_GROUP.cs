/*
 * Keeps one switch button selected. Init numbers buttons by list order and routes their clicks
 * here. SetSelect clears every button, marks one and reports its index through cb_group.
 */
using System.Collections.Generic;

public class UI_SW_GROUP
{
	public UI_SW_BTN selected_btn;
	public List<UI_SW_BTN> btns;
	public System.Action<int> cb_group;
	public void Init(List<UI_SW_BTN> _btns)
	{
		btns = _btns;	
		int ind = 0;
		foreach(var btn in btns)
		{
			btn.cb_select = OnBtnClick;
			btn.SetSelected(false);
			btn.ind = ind;
			ind += 1;
		}
	}
	public void SetSelect(int ind)
	{
		SetSelect(btns[ind]);
	}
	public void SetSelect(UI_SW_BTN btn)
	{
		foreach(var btn2 in btns)
		{
			btn2.SetSelected(false);
		}
		selected_btn = btn;
		btn.SetSelected(true);
		cb_group?.Invoke(btn.ind);
	}

	public void OnBtnClick(UI_SW_BTN btn)
	{
		// Clicking the selected button again does nothing and fires no callback. Calling SetSelect
		// directly always fires it.
		if(btn == selected_btn)
			return;
		SetSelect(btn);
	}
}
