/*
 * Labelled input row that sets its label and text and replaces any earlier end-edit listener with
 * the given one.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UI_MapEd_InputField : MonoBehaviour
{
    public TextMeshProUGUI lable;
    public TMP_InputField input_field;
    public void Render(string name, string text, UnityEngine.Events.UnityAction<string> edit_end) 
    { 
        lable.text = name;
        input_field.text = text;

        input_field.onEndEdit.RemoveAllListeners();
        input_field.onEndEdit.AddListener(edit_end);
    }
}
