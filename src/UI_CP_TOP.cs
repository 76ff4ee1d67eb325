/*
 * On start, shows ghp_renderer according to ShowGHP when a CPMENU script exists.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_CP_TOP : MonoBehaviour
{
    public GameObject ghp_renderer;

    public void Start()
    {
        if (CPMENU.cpscript != null)
        {
            ghp_renderer.SetActive(CPMENU.cpscript.cp_logic.ShowGHP());
        }
    }
}
