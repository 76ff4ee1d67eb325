/*
 * Switches a button's background and its first child's icon together to sprite 1 when selected and
 * 0 otherwise; Start must run before SetState so both references are set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ISLED_StateBtn : MonoBehaviour
{
	[HideInInspector]
	public MulSp bg;
	[HideInInspector]
	public MulSp icon;
    
	public void Start()
	{
		bg = GetComponent<MulSp>();
		icon = transform.GetChild(0).GetComponent<MulSp>();
	}

	public void SetState(bool sel)
	{
		bg.setSprite( sel ? 1  : 0, true);
		icon.setSprite( sel ? 1 : 0, true);
	}
}
