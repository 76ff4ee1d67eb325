/*
 * Hit snaps the image's alpha to 0.95, then fades it to 0 over one second.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WarningRim : MonoBehaviour
{
	public Image img;
	public void Hit()
    {
		img.DOFade(0.95f, 0);
		img.DOFade(0f, 1f);
    }
}
