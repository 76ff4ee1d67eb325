/*
 * On click, finds the TextMeshPro link under the pointer using Camera.main and opens that link's
 * ID with Application.OpenURL.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(TextMeshProUGUI))]
public class UI_TMP_Url : MonoBehaviour, IPointerClickHandler {
	private TextMeshProUGUI text;
	void Start () {
		text = GetComponent<TextMeshProUGUI>();
	}
	public void OnPointerClick(UnityEngine.EventSystems.PointerEventData event_data)
	{
		int link_index = TMP_TextUtilities.FindIntersectingLink(text, event_data.position, Camera.main);
		// FindIntersectingLink returns -1 when the pointer hits no link.
		if (link_index != -1) 
		{ 
			TMP_LinkInfo link_info = text.textInfo.linkInfo[link_index];
			Application.OpenURL(link_info.GetLinkID());
		}
	}
}
