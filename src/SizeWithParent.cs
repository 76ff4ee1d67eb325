/*
 * Each frame, resizes this RectTransform to the parent rect's width and/or height minus the given
 * offsets, on whichever axes are enabled.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class SizeWithParent : MonoBehaviour
{
    RectTransform rt;
    RectTransform rt_parent;
	public bool x;
	public float offset_x_left;
	public float offset_x_right;

	public bool y;
	public float offset_y_top;
	public float offset_y_bottom;

	void Update ()
    {
        // Components are fetched once and cached on the first Update that finds them missing.
        if (rt == null)
        {
            rt = GetComponent<RectTransform>();
            
        }
        if(rt_parent == null)
        {
            rt_parent = transform.parent.GetComponent<RectTransform>();
        }
        // Axes that are not enabled keep their current sizeDelta value.
        var ss = rt.sizeDelta;
        if(x)
		ss.x =rt_parent.rect.width - offset_x_left - offset_x_right;
		if(y)
		ss.y =rt_parent.rect.height - offset_y_top - offset_y_bottom;
        rt.sizeDelta = ss;
    }
}
