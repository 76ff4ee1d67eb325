/*
 * Window that opens itself and then shows the given stage's display name.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
//新關卡

public class UI_CP_NEW_STAGE : UI_WINDOW
{
    //Text
    public TextMeshProUGUI txt;

    //Method
    public void Show(SD_Stage stage)
    {
        Show();
        txt.text = stage.display_name;
    }
}
