/*
 * Toggles a dropdown panel on each click of this element, and closes the dropdown whenever any
 * child button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[AddComponentMenu("UI/Menu Drop", 35)]
[RequireComponent(typeof(RectTransform))]
public class UI_MENU_DROP : UIBehaviour, IPointerClickHandler
{
    public bool showing;
    public RectTransform dropdown;

    Canvas can;
    GameObject blocker;

    protected override void Start()
    {
        // Includes inactive children, so buttons inside the hidden dropdown are hooked as well.
        // Start then hides the dropdown.
        foreach (var b in GetComponentsInChildren<Button>(true))
            b.onClick.AddListener(() =>
            {
                HidePopup();
            });
        HidePopup();
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (!showing)
            ShowPopup();
        else
            HidePopup();
    }

    public void ShowPopup()
    {
        dropdown.gameObject.SetActive(true);
        showing = true;
    }

    public void HidePopup()
    {
        dropdown.gameObject.SetActive(false);
        showing = false;
    }
}
