/*
 * On Start, hooks the button's click to a scale "dance" played through UI_Tool_Libiary using force
 * and duration.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UI_Button_Dancer : MonoBehaviour
{
    Button btn;
    public float force = 0.9f;
    public float duration = 0.1f;
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(DanceScale);
    }

    public void DanceScale()
    {
        UI_Tool_Libiary.DanceScale(transform, force, duration);
    }
}
