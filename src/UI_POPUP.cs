/*
 * Shows or hides the popup by toggling its GameObject's active state.
 */
using UnityEngine;

public class UI_POPUP : MonoBehaviour
{
	public virtual void Show(){
		gameObject.SetActive(true);
	}
	public virtual void Hide(){
		gameObject.SetActive(false);
	}

}
