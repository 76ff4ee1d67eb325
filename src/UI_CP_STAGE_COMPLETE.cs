/*
 * Window that opens itself and then shows the given stage's display name.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
//關卡完成

public class UI_CP_STAGE_COMPLETE : UI_WINDOW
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
