/*
 * Tab control pairing tab_btns[i] with pages[i]. Awake wires each button to SetPage and opens page
 * 0. SetPage hides all pages and deselects all buttons, then shows and highlights the chosen pair
 * and clears its hint.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_TabGroup : MonoBehaviour
{
	public List<UI_WINDOW>pages;
	public List<UI_TAB_BTN>tab_btns;
	[HideInInspector]public UI_TAB_BTN selected_btn;
	public System.Action<int> Event_OnPageSwitch;
	protected virtual void Awake()
	{
		for(int i = 0; i < tab_btns.Count; i++)
		{
			int ind = i;
			tab_btns[i].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(()=>{SetPage(ind);});
		}
		SetPage(0);
	}

	public virtual void SetPage(int ind, bool vfx = false)
	{
		foreach(var btn in tab_btns)
			btn.SetSelect(false);
		foreach(var page in pages)
			page?.Hide(vfx);
		
		// Only indices valid in both lists show a page. With 3 pages and 2 buttons, SetPage(2)
		// leaves everything hidden, yet Event_OnPageSwitch still fires with 2.
		var page_count = Mathf.Min(pages.Count, tab_btns.Count);
		if(ind >= 0 && ind < page_count)
		{
			pages[ind].Show();
			tab_btns[ind].SetSelect(true);
			tab_btns[ind].SetHint(false);
		}
		Event_OnPageSwitch?.Invoke(ind);
	}

	public virtual void AddPage(UI_TAB_BTN btn, UI_WINDOW win)
	{
		tab_btns.Add(btn);
		pages.Add(win);
		// The index is captured by value, so each added button opens its own page.
		int index = tab_btns.Count - 1;
		btn.btn.onClick.AddListener(()=>{SetPage(index);});
	}
}
