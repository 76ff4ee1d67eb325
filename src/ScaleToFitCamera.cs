/*
 * Each frame, scales this object to the main camera's orthographic view: height is twice
 * orthographicSize and width is height times the screen aspect.
 */
using UnityEngine;

public class ScaleToFitCamera : MonoBehaviour {

	public float scalePerSize = 1;
	
	void Update () {
		float aspect_ratio = ((float)Screen.width) / ((float)Screen.height);
		float height = Camera.main.orthographicSize * 2;
		float width = height * aspect_ratio;
		transform.localScale = new Vector3(width, height, 1);
    }
}
