/*
 * Base for these level panels, where Show and Hide toggle the whole GameObject's active state.
 */
using UnityEngine;

public class UI_LEVEL_SP_UI : MonoBehaviour
{
    public CanvasGroup cg;

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
