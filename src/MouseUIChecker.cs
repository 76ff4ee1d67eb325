/*
 * Reports whether the current EventSystem sees the pointer over a UI object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static CLEF;

public class MouseUIChecker : MonoBehaviour
{
    public GraphicRaycaster gr;
    private List<RaycastResult> results = new List<RaycastResult>();
    
    public bool IsPointerOverUI(Vector2 screen_pos)
    {
        return EventSystem.current.IsPointerOverGameObject();
    }

}
