/*
 * Fits a RectTransform's horizontal anchors to Screen.safeArea while keeping the full height.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuperHairFitter : MonoBehaviour
{
    public RectTransform trans;

    void Start()
    {
        trans = GetComponent<RectTransform>();
    }

    Rect LastSafeArea = new Rect(0,0,0,0);
    /// <summary>
    /// Applies only when the safe area differs from the last one applied, and the zero-rect start
    /// lets the first real area through. On a 2400-wide screen, a safe area at x 100 with width
    /// 2200 gives anchors of about 0.042 and 0.958.
    /// </summary>
    void RefreshSafeArea()
    {
        Rect safeArea = Screen.safeArea;

        if (safeArea != LastSafeArea)
        {
            LastSafeArea = safeArea;

            Vector2 anchorMin = safeArea.position;
            anchorMin.x /= Screen.width;
            
            anchorMin.y = 0;//not change y
            trans.anchorMin = anchorMin;


            Vector2 anchorMax = (safeArea.position + safeArea.size);
            anchorMax.x /= Screen.width;
            anchorMax.y = 1;//not change y
            trans.anchorMax = anchorMax;
        }
    }
}
