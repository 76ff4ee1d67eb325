/*
 * Adds a click listener calling the given action. Each SetUp call adds one more.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_OPT_Button : MonoBehaviour
{
	public Button btn;
	public void SetUp(Action _OnClk)
	{
		btn.onClick.AddListener(()=>{
			_OnClk();
		});
	}
}
