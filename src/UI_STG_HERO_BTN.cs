/*
 * Hero button for the stage HUD, refreshed every frame. When a level has a temporary hero, that
 * hero replaces the assigned heroData. The icon shows only when the hero has an equip command.
 * While the hero is absent, the button shows a revive bar and a countdown. Otherwise it shows the
 * hero's level. Clicking moves the stage camera to the live hero unit.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UI_STG_HERO_BTN : MonoBehaviour
{
    public enum DOT_STATE { EMPTY, SLOT, READY }

    public CP_HeroData heroData;
    EqCmd_HERO data_eq;
    public System.Action EVENT_ONCLICK;
    public System.Action EVENT_ONDOUBLECLICK;

    public Image main_icon;
    public TextMeshProUGUI txt_level;
    public Image revive_bar;
    public TextMeshProUGUI txt_revive;

    public void Update () {
        Render();
    }
    public void Render () {
        // A level's temp_hero overrides whatever heroData the inspector or a caller set.
        if (STG.self != null)
        {
            if (STG.level_data.temp_hero != null)
            {
                heroData = STG.level_data.temp_hero;
                data_eq = (EqCmd_HERO)heroData.cmd_hero_unit;
            }
        }
        
        if (heroData == null)
        {
            return;
        }
        
        data_eq = (EqCmd_HERO)heroData.cmd_hero_unit;
        var si_hero = GlobalObject.self.AcquireData_Hero(heroData.sd_hero.name);

        // All three optional widgets start hidden; only the branch that applies turns its own
        // widgets back on.
        txt_level.gameObject.SetActive(false);
        revive_bar.gameObject.SetActive(false);
        txt_revive.gameObject.SetActive(false);
        if (data_eq != null)
        {
            main_icon.gameObject.SetActive(true);
            main_icon.sprite = heroData.sd_hero.GetIcon();
            
            // The hero is not on the field, so the charger's progress toward 100 drives the revive
            // display.
            if (data_eq.state_has_hero == false)
            {
                revive_bar.gameObject.SetActive(true);
                revive_bar.fillAmount = 1f - (data_eq.charger.cur_cd / 100); 

                // Remaining charge divided by the rate: cur_cd 40 and rate 20 give (100-40)/20 =
                // 3, shown as "3".
                float re_time = (100f-data_eq.charger.cur_cd) / data_eq.charger.cd_rate.value;
                txt_revive.gameObject.SetActive(true);
                txt_revive.text = GlobalLocalization.self.GetLocalizedString("UI", "hint_hero_revive") + re_time.ToString("0");
            }
            else
            {
                txt_level.gameObject.SetActive(true);
                txt_level.text = $"{si_hero.hero_level}";
            }            
        }
        else
        {
            main_icon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing when there is no hero unit on the field.
    /// </summary>
    public void OnClick () {
        if(STG.self.hero_unit != null)
        {
            STG.self.cam.LookAt(STG.self.hero_unit.transform.position);
            SFX.self.Play(SFX.lib.ac_menu_click);
        }
    }
}
