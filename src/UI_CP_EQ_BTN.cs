/*
 * Holds a command label, and its click handler and per-frame update have empty bodies.
 */
using UnityEngine;
using TMPro;

public class UI_CP_EQ_BTN : MonoBehaviour
{
    public TextMeshProUGUI txt_cmd;
    

    public void OnCLK()
    {
        
    }
    
    void Update()
    {
        
    }
}
