/*
 * Runs the new-campaign flow as a small state machine. Show opens the chapter panel in CHAPTER
 * mode, a chapter pick moves to HERO mode and the hero panel, and a hero pick switches to START
 * and launches the campaign. The back button walks the same path in reverse, and TryHideAndPop
 * acts only when this window is on top of the UI stack.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class UI_MAIN_NEW_CP : UI_WINDOW
{
	public enum UI_NEW_CP_MODE
	{
		START,
		HERO,
        CHAPTER,
        DIFF,
	}

	[HideInInspector]
	public UI_NEW_CP_MODE mode = UI_NEW_CP_MODE.HERO;

	public UI_MAIN_HeroSel panel_hero_sel;
    public UI_MAIN_ChapterSelect panel_chapter_sel;

	public SD_Hero fraction_selected;
	public SD_Stage planet_selected;
    public SD_Chapter chapter_selected;
    public int diff_selected;	//0,1,2:NL,HL,EX

    public override void Show(bool sfx = true)
    {
        base.Show(sfx);

        //设置信息
        fraction_selected = null;

        // The hero choice is cleared on each opening, but chapter_selected is kept, so the chapter
        // panel reopens on the previous chapter.
        mode = UI_NEW_CP_MODE.CHAPTER;

        panel_chapter_sel.cb_chapter_sel = OnChapterSelected;
        panel_chapter_sel.Show(chapter_selected);
        panel_hero_sel.Hide(true);
    }

    void OnHeroSelected(SD_Hero sd_hero)
    { 
        // Ignores further hero picks once a start is under way, so the campaign coroutine is
        // launched only once.
        if (mode == UI_NEW_CP_MODE.START)
            return;

        fraction_selected = sd_hero;

        //直接开始
        StartCP();
    }

    public void StartCP()
    {
        mode = UI_NEW_CP_MODE.START;
        StartCoroutine(proc_StartCP());
    }

    public void OnChapterSelected(SD_Chapter chapter,int diff)
    {
        // Chapters above index 1 need the purchased game. Otherwise the purchase popup opens and
        // nothing is selected.
        if (chapter.index > 1 && !GlobalObject.self.main.game_purchased)
        {
            UI_Manager.self.pop_buy_formal_edition.Show(TAManager.PURCHASE_SCENE.CHAPTER_SEL, null);
            return;
        }

        // planet_selected keeps its previous value when the chapter's stage has no entry.
        if (SDBase<SD_Stage>.dic.ContainsKey(chapter.stage))
        {
            planet_selected = SDBase<SD_Stage>.dic[chapter.stage];
        }

        mode = UI_NEW_CP_MODE.HERO;

        chapter_selected = chapter;
        diff_selected = diff;


        // The tutorial always uses the HARDCORE hero and skips the hero panel.
        if (chapter_selected.name == "TUT")
        {
            OnHeroSelected(SDBase<SD_Hero>.dic["HARDCORE"]);
        }
        else
        {
            panel_hero_sel.on_cb_selection = OnHeroSelected;
            panel_hero_sel.Show(fraction_selected);
            panel_chapter_sel.Hide(true);
        }
    }

	IEnumerator proc_StartCP()
	{
		SFX.self.PlayBGM(null);
		SFX.self.Play(SFX.lib.ac_comfirm_long, SoundChannel.UI);
		MAINMENU.self.black_mask.DOFade(0f, 0f);
		MAINMENU.self.black_mask.DOFade(1f, 1.5f);
        yield return new WaitForSeconds(2f);

        //创建一个级别
        GlobalObject.self.RemoveCPFile();

        GlobalObject.self.cur_compaign = new CPScript();
		
        GlobalObject.self.cur_compaign.Init(fraction_selected, chapter_selected, diff_selected);

		//赋值object
		GlobalObject.self.Save_CP();

		GlobalObject.self.cur_compaign.Continue();
        TAManager.self.ChapterOp(TAManager.CHAPTER_ACTION.START, GlobalObject.self.cur_compaign);
	}

	#region UtilityBtn
	public override void TryHideAndPop()
	{
		if (UI_Manager.self.IsStackTop(this))
			OnClk_Back();
	}

	public void OnClk_Back()
	{
		// In START mode, the back button does nothing.
		switch (mode)
		{
			case UI_NEW_CP_MODE.HERO:
				panel_hero_sel.Hide(true);
                panel_chapter_sel.Show(chapter_selected);
                mode = UI_NEW_CP_MODE.CHAPTER;
                break;
            case UI_NEW_CP_MODE.CHAPTER:
                base.TryHideAndPop();
                MAINMENU.self.SwitchTo(MAINMENU.self.p_menu);
                break;
		}
	}

	#endregion
}
