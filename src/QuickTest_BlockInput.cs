/*
 * Blocks player interaction by adding a fully transparent Image that catches UI raycasts under the
 * object tagged CANVAS, then disables STG's input component.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuickTest_BlockInput : QuickTestScript
{

    public override void OnStart()
    {
        base.OnStart();
        Transform canvas = GameObject.FindGameObjectWithTag("CANVAS").transform;
        var gameObject = new GameObject("Input Blocker");
        gameObject.transform.SetParent(canvas, false);
        var graphic = (Graphic)gameObject.AddComponent<Image>();
        graphic.raycastTarget = true;
        graphic.color = new Color(1, 1, 1, 0);


        // Anchors from 0 to 1 with zero offsets make the rectangle fill its parent at any canvas
        // size.
        RectTransform rect = gameObject.GetComponent<RectTransform>();
        rect.sizeDelta = Vector2.zero;
        rect.anchoredPosition = Vector2.zero;
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
        STG.self.input.enabled = false;
    }


}
