/*
 * Every frame, scales the sprite uniformly so it covers the main orthographic camera's view,
 * taking the larger of the width-based and height-based ratios so one axis may overflow.
 */
using UnityEngine;

public class ScaleToFillCamera : MonoBehaviour
{
	private SpriteRenderer sr;

	private void Update()
	{
		ResizeSpriteToScreen();
	}

	private void ResizeSpriteToScreen()
	{
		if (sr == null)
		{
			sr = GetComponent<SpriteRenderer>();
		}
		float x = sr.sprite.bounds.size.x;
		float y = sr.sprite.bounds.size.y;
		float num = Camera.main.orthographicSize * 2f;
		float num2 = num / (float)Screen.height * (float)Screen.width / x;
		float num3 = num / y;
		base.transform.localScale = Vector3.one * Mathf.Max(num2, num3);
	}
}
