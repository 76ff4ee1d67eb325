/*
 * Each frame, while the level has a player base, shows STG.self.ghp rounded to a whole number and
 * fills the bar with ghp over the level's ghp_max.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_GHPLabel : MonoBehaviour
{
    public TextMeshProUGUI txt_value;
    public SD_Hero hero;
    public Image img_icon;
    public Image img_bar;
    
    void Update()
    {
        if (STG.level_data.player_base == null)
            return;
        // "0" rounds, e.g. 37.6 shows as 38.
        txt_value.text = STG.self.ghp.ToString("0");
        img_bar.fillAmount = STG.self.ghp / STG.level_data.cpscript.ghp_max; ;
    }
    public void OnBtnClick()
    {
        
    }
}
