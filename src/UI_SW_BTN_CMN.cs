/*
 * Shows state through MulSp and MulColor indices: 2 when disabled, which overrides v, 1 when
 * selected and 0 otherwise.
 */
using UnityEngine;

public class UI_SW_BTN_CMN : UI_SW_BTN
{
	public MulSp msp;
	public MulColor mulc;
	public override void SetSelected(bool v)
	{
		Debug.Log($"{gameObject.name}==>{v}");
		if(disabled){
			if(msp)msp.setSprite(2, true);
			if(mulc)mulc.setColor(2);
		}
		else{
			if(v)
			{
				if(msp)msp.setSprite(1, true);
				if(mulc)mulc.setColor(1);
			}else{
				if(msp)msp.setSprite(0, true);
				if(mulc)mulc.setColor(0);
			}
		}
	}
}
