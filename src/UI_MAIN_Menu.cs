/*
 * Main menu window. Every frame it refreshes the continue button from the current campaign and
 * hides the buy button once the game is purchased. Its buttons start, continue or skip into
 * campaigns, and open the purchase, survey and pause windows. Each start coroutine blocks input,
 * stops the music, fades the black mask in over 1.5 s and waits 2 s before touching the campaign.
 * New campaigns are then built in this order: RemoveCPFile, a new CPScript, Init, Save_CP,
 * Continue, then a START report.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_MAIN_Menu : UI_WINDOW
{
	[Header("进度显示")]
	public GameObject btn_continue;
	public TextMeshProUGUI txt_progress;
	public TextMeshProUGUI txt_chapter;
	public UI_Hero_Btn_BIG btn_hero;
	public Image img_chapter;

	[Header("购买")]
	public Button btn_buy;

	[Header("调查问卷")]
	public Button btn_quest;
	public GameObject quest_hint;

	public override void OnEnable()
	{
		base.OnEnable();
        // On channels other than the one excluded here, the cloud save and restore notice is shown
        // once. The PlayerPrefs flag is written before the popup, so a missing key or a 0 means
        // the notice has not been shown yet.
        if(GlobalObject.self.target_channel != TARGET_CHANNEL.Steam)
        {
            if (!PlayerPrefs.HasKey("HasShowCloudSaveAndRestoreInfo") || PlayerPrefs.GetInt("HasShowCloudSaveAndRestoreInfo") == 0)
            {
                PlayerPrefs.SetInt("HasShowCloudSaveAndRestoreInfo", 1);
                OnBtn_RestoreAndCloudSaveInfo();
            }
        }
	}

	void Update()
	{
		// Runs every frame, so the continue button and its texts follow the current campaign
		// without any change event.
		RenderLocalizedContent();
        btn_buy.gameObject.SetActive(!GlobalObject.self.main.game_purchased);
	}

	public override void RenderLocalizedContent()
	{
		base.RenderLocalizedContent();

		//渲染continue
		if (GlobalObject.self.cur_compaign != null && GlobalObject.self.cur_compaign.cp_logic.sd_chapter.name != "TUT")
		{
			// Only a non-tutorial campaign can be continued from here. When there is no campaign,
			// or the campaign is a tutorial run, the button is hidden.
			RenderContinueBtn_CP();
		}
		else
		{
			btn_continue.SetActive(false);
		}
	}

	void RenderContinueBtn_CP()
	{
		btn_continue.SetActive(true);
		txt_progress.text = string.Format("{0}：{1}", GlobalLocalization.self.GetLocalizedString("UI", "level_progress"), GlobalObject.self.cur_compaign.cp_logic.level_completed);


		string diff_str = "";

		// diff_ind values 0–2 pick a localized difficulty name. Any other value leaves the second
		// text line empty.
		switch (GlobalObject.self.cur_compaign.diff_ind)
		{
			case 0:
                diff_str = GlobalLocalization.self.GetLocalizedString("CMN", "diff_0");
                break;
			case 1:
                diff_str = GlobalLocalization.self.GetLocalizedString("CMN", "diff_1");
                break;
			case 2:
                diff_str = GlobalLocalization.self.GetLocalizedString("CMN", "diff_2");
                break;
		}
		txt_chapter.text = string.Format("{0}\n{1}", GlobalObject.self.cur_compaign.cp_logic.sd_chapter.dis_name, diff_str);

		btn_hero.SetData(GlobalObject.self.cur_compaign.heroData.sd_hero);
		btn_hero.SetLevelOff();
		btn_hero.SetSelected(true);

        img_chapter.sprite = GlobalObject.self.cur_compaign.cp_logic.sd_chapter.GetChapterBG();
	}

	public void OnBtn_Pause()
	{
		UI_MAIN_PAUSE p = UI_Manager.self.StackWindow<UI_MAIN_PAUSE>("pop_pause_main");
		p.Show();
	}

	public void OnBtn_New()
	{
		// Starting over a live non-tutorial campaign asks for confirmation first, because the new
		// run removes the saved campaign file.
		if (GlobalObject.self.cur_compaign != null && GlobalObject.self.cur_compaign.cp_logic.sd_chapter.name != "TUT")
        {
            UI_Manager.self.popup_general.Show(GlobalLocalization.self.GetLocalizedString("UI", "hint_new_cp_override"), false);
            UI_Manager.self.popup_general.SetButton1(GlobalLocalization.self.GetLocalizedString("UI", "text_start_new_cp"), ()=> 
                {
                    StartNewCP();
                });
        }
		else
        {
            StartNewCP();
        }
	}

	public void OnBtn_Continue()
	{
		StartCoroutine(proc_StartCP());
	}

	IEnumerator proc_StartCP()
	{
		// Input stays disabled from here on, because this window does not turn it back on.
		cg.interactable = false;

        SFX.self.PlayBGM(null);
		SFX.self.Play(SFX.lib.ac_comfirm_long, SoundChannel.UI);
		// Alpha is set to 0 at once so the fade always runs from clear to black. The 2 s wait
		// outlasts the 1.5 s fade.
		MAINMENU.self.black_mask.DOFade(0f, 0f);
		MAINMENU.self.black_mask.DOFade(1f, 1.5f);
		yield return new WaitForSeconds(2f);
		// If no campaign exists after the wait, nothing is resumed or reported.
		if (GlobalObject.self.cur_compaign != null)
		{
            GlobalObject.self.cur_compaign.Continue();

            TAManager.self.ChapterOp(TAManager.CHAPTER_ACTION.CONTINUE, GlobalObject.self.cur_compaign);
		}
	}

	void StartNewCP()
	{
        // A player with no completed tutorial levels is offered the tutorial. Skipping it records
        // 2 completed tutorial levels and goes straight to the BARREN chapter. The return keeps
        // the new-campaign panel from opening behind the popup.
        if (GlobalObject.self.main.tut_completed_levels == 0)
        {
            UI_Manager.self.popup_general.Show(GlobalLocalization.self.GetLocalizedString("UI", "title_start_tutorial"), GlobalLocalization.self.GetLocalizedString("UI", "text_start_tutorial"), true);
            UI_Manager.self.popup_general.SetButton1(GlobalLocalization.self.GetLocalizedString("UI", "btn_start_tutorial"), ()=> {
                TAManager.self.SkipTut(TAManager.SkipTutAction.FIRST_IN, true);
                StartCoroutine(proc_StartTutorial()); });
            UI_Manager.self.popup_general.SetButton2(GlobalLocalization.self.GetLocalizedString("UI", "btn_skip_tutorial"), ()=> { 
                GlobalObject.self.main.tut_completed_levels = 2;
                TAManager.self.SkipTut(TAManager.SkipTutAction.FIRST_IN, false);
                StartCoroutine(proc_StartCP1());
                });
            return;
        }
        
		MAINMENU.self.SwitchTo(MAINMENU.self.p_new_cp);
	}

    public void OnBtn_BuyFormalEdition()
    {
        // The callback ignores its arguments and simply re-reads the purchase flag to show or hide
        // the buy button.
        UI_Manager.self.pop_buy_formal_edition.Show(TAManager.PURCHASE_SCENE.MAINMENU, (result, time) => btn_buy.gameObject.SetActive(!GlobalObject.self.main.game_purchased));
    }

    public void OnBtn_Quest()
    {
        UI_Manager.self.popup_general.Show(GlobalLocalization.self.GetLocalizedString("UI", "text_quest"), false);
        UI_Manager.self.popup_general.SetButton1(GlobalLocalization.self.GetLocalizedString("UI", "text_quest_yes"), ()=> {
            Application.OpenURL("https://survey.example/quest");
        });

        // The survey counts as opened, and is saved, as soon as the prompt appears, whether or not
        // the player confirms.
        GlobalObject.self.main.opened_quest = true;
        GlobalObject.self.Save_Main();

        quest_hint.SetActive(!GlobalObject.self.main.opened_quest);
    }

    public void OnBtn_FaceBook() { Application.OpenURL("https://social.example/game-page"); }
    public void OnBtn_Discord() { Application.OpenURL("https://chat.example/invite"); }

    public void OnBtn_RestoreAndCloudSaveInfo()
    {
        UI_Manager.self.popup_general.Show(GlobalLocalization.self.GetLocalizedString("UI", "hint_save_and_purchase_1"), true);
    }

    public IEnumerator proc_StartTutorial()
    {
        cg.interactable = false;

        SFX.self.PlayBGM(null);
        SFX.self.Play(SFX.lib.ac_comfirm_long, SoundChannel.UI);
        MAINMENU.self.black_mask.DOFade(0f, 0f);
        MAINMENU.self.black_mask.DOFade(1f, 1.5f);
        yield return new WaitForSeconds(2f);
        //创建一个级别
        GlobalObject.self.RemoveCPFile();

        // The old file is already gone at this point. The new campaign uses the HARDCORE hero, the
        // TUT chapter and difficulty 0, and it is saved before it is continued.
        GlobalObject.self.cur_compaign = new CPScript();
        GlobalObject.self.cur_compaign.Init(SDBase<SD_Hero>.dic["HARDCORE"], SDBase<SD_Chapter>.dic["TUT"], 0);

        //赋值object
        GlobalObject.self.Save_CP();

        GlobalObject.self.cur_compaign.Continue();

        TAManager.self.ChapterOp(TAManager.CHAPTER_ACTION.START, GlobalObject.self.cur_compaign);
    }

    /// <summary>
    /// Runs the same sequence as the tutorial start but with the BARREN chapter, and is used when
    /// the tutorial is skipped.
    /// </summary>
    public IEnumerator proc_StartCP1()
    {
        cg.interactable = false;

        SFX.self.PlayBGM(null);
        SFX.self.Play(SFX.lib.ac_comfirm_long, SoundChannel.UI);
        MAINMENU.self.black_mask.DOFade(0f, 0f);
        MAINMENU.self.black_mask.DOFade(1f, 1.5f);
        yield return new WaitForSeconds(2f);
        //创建一个级别
        GlobalObject.self.RemoveCPFile();

        GlobalObject.self.cur_compaign = new CPScript();
        GlobalObject.self.cur_compaign.Init(SDBase<SD_Hero>.dic["HARDCORE"], SDBase<SD_Chapter>.dic["BARREN"], 0);

        //赋值object
        GlobalObject.self.Save_CP();

        GlobalObject.self.cur_compaign.Continue();

        TAManager.self.ChapterOp(TAManager.CHAPTER_ACTION.START, GlobalObject.self.cur_compaign);
    }

}
