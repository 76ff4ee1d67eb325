/*
 * Sets a button label and adds a listener that invokes the callback if it is non-null. Repeated
 * calls stack listeners.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_MapEd_CmnBtn : MonoBehaviour
{
	public Text txt_name;
	public Button btn;
	public void SetNameAndCB(string name, Action cb)
	{
		txt_name.text = name;
		btn.onClick.AddListener(()=>{cb?.Invoke();});
	}
}
