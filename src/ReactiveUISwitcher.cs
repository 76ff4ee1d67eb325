/*
 * Each frame shows the tall layout when the screen's aspect ratio is below splite_ratio, and the
 * wide one otherwise. 1920x1080 is exactly 16:9 and stays wide, while 4:3 switches to tall.
 */
using UnityEngine;
using static ConstData;
using static CLEF;
public class ReactiveUISwitcher : MonoBehaviour
{
    public GameObject gameObject_wide;
    public GameObject gameObject_tall;
    public float splite_ratio = 16f / 9f;
    // Update is called once per frame
    void Update()
    {
        if (((float)Screen.width / Screen.height) < splite_ratio)
        {
            gameObject_wide.SetActive(false);
            gameObject_tall.SetActive(true);
        }
        else
        {
            gameObject_wide.SetActive(true);
            gameObject_tall.SetActive(false);
        }
    }
}
