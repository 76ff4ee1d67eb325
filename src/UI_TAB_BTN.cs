/*
 * Tab button whose optional sprite, text preset and color parts all switch to index 1 when
 * selected and to index 0 otherwise. Awake hides the hint marker.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UI_TAB_BTN : MonoBehaviour
{
	public MulSp msp;
    public MulColor mc;
    public MulTextPreset mtp;
	public GameObject hint;

	public Button btn;

	void Awake()
	{
		btn = GetComponent<Button>();
		SetHint(false);
	}

	public void SetSelect(bool value)
	{
		if(msp)
			msp.setSprite(value ? 1 : 0, false);
        if(mtp)
            mtp.SetPreset(value ? 1 : 0);
        if (mc)
            mc.setColor(value ? 1 : 0);
	}

	public void SetHint(bool value)
	{
		if (hint)
			hint.SetActive(value);
	}
}
