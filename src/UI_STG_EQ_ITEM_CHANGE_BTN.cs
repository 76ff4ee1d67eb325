/*
 * Toggles a counter between two lists. Update writes the eq_item count in MAIN mode and the
 * eq_skill count in SUB mode every frame. The button flips the mode and the matching sprite, index
 * 1 for SUB and 0 for MAIN.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_STG_EQ_ITEM_CHANGE_BTN : MonoBehaviour
{
	private enum SHOW_MODE
	{
		MAIN,
		SUB
	}

	public Transform eq_btns;

	public Transform item_btns;

	public TextMeshProUGUI txt_num;

	public MulSp change_sp;

	private SHOW_MODE mode;

	private void Start()
	{
		mode = SHOW_MODE.MAIN;
	}

	private void Update()
	{
		switch (mode)
		{
		case SHOW_MODE.MAIN:
			txt_num.text = STG.self.eq_item.Count.ToString();
			break;
		case SHOW_MODE.SUB:
			txt_num.text = STG.self.eq_skill.Count.ToString();
			break;
		}
	}

	public void OnBtn_Change()
	{
		switch (mode)
		{
		case SHOW_MODE.MAIN:
			change_sp.setSprite(1);
			mode = SHOW_MODE.SUB;
			break;
		case SHOW_MODE.SUB:
			change_sp.setSprite(0);
			mode = SHOW_MODE.MAIN;
			break;
		}
	}
}
