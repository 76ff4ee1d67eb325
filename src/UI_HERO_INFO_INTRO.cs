/*
 * Hero intro page with three cycling entries. The title, text and image come from the hero name
 * joined with cur_info_ind. The page also rebuilds one medal button per achievement group, each
 * showing the group's last completed achievement, or the first one when none is completed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_HERO_INFO_INTRO : UI_WINDOW, IUIHero
{
    public Button btn_switch;
    public Image hero_intro_img;
    int cur_info_ind = 1;
    public UnityEngine.Video.VideoPlayer video_info;
    public TextMeshProUGUI txt_title;
    public TextMeshProUGUI txt_info;


    public Transform medal_content;

    SD_Hero sd_hero;

    private void Awake()
    {
        btn_switch.onClick.AddListener(NextInfo);
    }

    public void SetHero(SD_Hero hero)
    {
        sd_hero = hero;
        // Audio track 0 of the intro video follows the saved sfx volume.
        video_info.SetDirectAudioVolume(0, SingletonCMN<GlobalObject>.self.settings.sfx_volume);
        SetInfo(0);
    }
    public void SetInfo(int ind)
    {
        // Text and image keys use cur_info_ind, for example "hero_2" for a hero named hero on
        // entry 2.
        txt_title.text = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("HERO_INTRO_TITLE", sd_hero.name + "_" + cur_info_ind);

        txt_info.text = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("HERO_INTRO_CONTENT", sd_hero.name + "_" + cur_info_ind);


        hero_intro_img.sprite = IconDic.self.Get("hero_intro", sd_hero.name + "_" + cur_info_ind);//用HERO_INTRO為IMG FOLDER

        UI_Tool_Libiary.HideChildren(medal_content);
        var group = sd_hero.GetMedalGroup();
        GameObject ins = Resources.Load<GameObject>("HERO_MEDAL_BTN");
        int i = 0;
        foreach (var g in group)
        {
            var new_ins = UI_Tool_Libiary.ReplaceOrAddItemToList<HERO_MEDAL_BTN>(medal_content, ins, i);
            // Buttons are reused from earlier renders, so the medal is cleared to let the first
            // achievement of the group fill the slot.
            new_ins.sd_ach = null;
            foreach (var item in g.Value)
            {
                new_ins.TryReplaceHeiger(item);
            }
            i++;
        }
    }

    public void NextInfo()
    {
        // Cycles 1, 2, 3 and back to 1; for example 3 % 3 + 1 gives 1.
        cur_info_ind = cur_info_ind % 3 + 1;
        SetInfo(cur_info_ind);
    }
}
