/*
 * Hero tech summary page. It shows level and experience, the first tech unlocked at the next
 * level, and how many of the hero's techs are obtained. It can open the tech list, where clicking
 * a tech that is still above the hero's level only shows a hint with the level it requires.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_HERO_INFO_TECH : UI_WINDOW, IUIHero
{
    public Image bar_exp;

    public TextMeshProUGUI txt_level;
    public TextMeshProUGUI txt_next_unlock;

    public TextMeshProUGUI txt_obtained_num;
    public Image bar_collect_progress;

    public UI_TECH_BTN btn_tech;

    SD_Hero sd_hero;
    SaveData_Hero data_hero;
    public void SetHero(SD_Hero hero)
    {
        sd_hero = hero;
        // Kept in data_hero so that OnBtn_BrowseTech can compare against the level read here.
        data_hero = SingletonCMN<GlobalObject>.self.AcquireData_Hero(sd_hero.name);

        txt_level.text = data_hero.hero_level.ToString();
        // The bar shows current experience against the amount required for the next level.
        bar_exp.fillAmount = data_hero.hero_exp / data_hero.GetExpForLevel(data_hero.hero_level + 1);

        var techs = data_hero.GetNewUnlockTechs(data_hero.hero_level + 1);

        // With no tech waiting at the next level, the tech button is given null data and the text
        // switches to the all-unlocked message.
        if (techs.Count == 0)
        {
            txt_next_unlock.text = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "des_all_unlock");
            btn_tech.SetData(null);
            btn_tech.Render();
        }
        else
        {
            txt_next_unlock.text = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "des_next_unlock");
            btn_tech.SetData(techs[0]);
            btn_tech.Render();
        }

        int num_techs = 0;
        // Counts every tech defined for this hero by matching its hero name.
        foreach (var item in SDBase<SD_Tech>.dic.Values)
        {
            if (item.hero == hero.name)
            {
                num_techs++;
            }
        }

        txt_obtained_num.text = string.Format("{0}/{1}", data_hero.obtained_techs.Count, num_techs);
        // The float cast keeps fractions: 3 obtained of 12 gives a fill of 0.25.
        bar_collect_progress.fillAmount = (float)data_hero.obtained_techs.Count / num_techs;
    }

    public void OnBtn_BrowseTech()
    {
        UI_HERO_TECH_LIST tech_list = SingletonCMN<UI_Manager>.self.GetWindow<UI_HERO_TECH_LIST>("UI_HERO_TECH_LIST");
        tech_list.Show(sd_hero, btn =>
        {
            // Uses the level from the last SetHero call, so SetHero must run before browsing.
            if(btn.data.unlock_level > data_hero.hero_level)
            {
                SingletonCMN<UI_Manager>.self.popup_general.Show(string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_tech_unlock_level"), btn.data.unlock_level));
            }
            else
            {
                UI_TECH_BTN.ShowInfo(btn);
            }
        });
    }
}
