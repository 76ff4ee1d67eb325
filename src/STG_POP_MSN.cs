/*
 * Shows or hides this panel by toggling its GameObject.
 */
using UnityEngine;

public class STG_POP_MSN : MonoBehaviour
{
	public UI_CP_LevelInfo level_info;

	public void Show()
	{
		base.gameObject.SetActive(true);
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}
}
