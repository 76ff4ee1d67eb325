/*
 * Switch button that, unless disabled, plays the UI click sound on click and reports itself
 * through cb_select.
 */
using UnityEngine;

public class UI_SW_BTN : MonoBehaviour
{
	public int ind;
	public System.Action<UI_SW_BTN> cb_select;
	public virtual void SetSelected(bool v)
	{}
	public bool disabled;
	public void OnClick(){
		if(disabled)return;
		SingletonCMN<SFX>.self.Play(SFX.lib.ac_menu_click, SoundChannel.UI, true);
		cb_select?.Invoke(this);
	}
}
