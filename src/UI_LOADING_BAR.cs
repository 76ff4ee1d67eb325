/*
 * Sets the bar's width to value01 times the gap between max and min length, keeping a fixed
 * height.
 */
using UnityEngine;
using UnityEngine.UI;


public class UI_LOADING_BAR : MonoBehaviour
{
    public RectTransform rt_bar;
    public float max_bar_len;
    public float min_bar_len;
    public float bar_ht;

    public void SetValue(float value01)
    {
        // Example: max 500, min 100, value 0.5 gives width 200.
        rt_bar.sizeDelta = new Vector2(value01 * (max_bar_len - min_bar_len), bar_ht);
    }
}
