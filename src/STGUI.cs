/*
 * Holds references to every piece of the battle HUD and coordinates them. Init sets up the top bar
 * and the button actions, then UpdateBottomLayout turns on one of the bottom command layouts and
 * re-applies the current mode to it. Switch_STGUI hides or shows the top, bottom, left and right
 * panels and the center group. Hiding moves each panel off screen and fades it to zero alpha,
 * either with a tween or instantly. SetMovieState and the game-start coroutine use it to hide the
 * HUD while the movie overlay is up and to bring it back afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class STGUI : MonoBehaviour
{
	public WarningRim rim;
	[HideInInspector] public List<UI_STG_BOTTOM.SHOW_MODE> locked_cate = new List<UI_STG_BOTTOM.SHOW_MODE>();

	[Header("TOP")]
	public STGUI_TOP top;
	public STGUI_Minimap minimap;
	public UI_STG_BOSS_TEXT boss_text;
	public TMPro.TextMeshProUGUI txt_time;
	public UI_STG_IMP_NOTE imp_note;
	public UI_STG_DIALOGUE dialogue;
	public UI_STG_MOVIE movie;
	public UI_STG_BLACK black;
	public UI_STG_NEW_CMD new_cmd;

	[Header("Bottom")]
	public RectTransform part_bottom;
	public UI_STG_BOTTOM[] bottom_area_layouts;
	[HideInInspector] public UI_STG_BOTTOM bottom_cmds;
	[HideInInspector] public UI_STG_BOTTOM.SHOW_MODE current_mode;
	public STGUI_EqBtnContext eqbtn_context;

	public GameObject DRAG_BAR;
	public TMPro.TextMeshProUGUI drag_bar_text;

	public HeroMenuManager heromenu_manager;

	[Header("Popup")]
	public UI_STG_GAMEEND game_end;

	[Header("Other")]
	public UI_FlyIcon fly_icon;
	public STG_BtnAction btnAction;
	public Camera ui_camera;
	public Image scan_line;

	[HideInInspector] public bool dirty = false;

	public void Init()
	{
		top.Init();
		btnAction.Init();
		UpdateBottomLayout();
	}


	/// <summary>
	/// 这里变化UI操作区域
	/// </summary>
	public void UpdateBottomLayout()
	{
		// The selected layout index comes from the global settings. Any value outside 0..2 falls
		// back to layout 0, so a bad setting never indexes past the three expected layouts.
		int index = SingletonCMN<GlobalObject>.self.settings.layout_selected;
		if (index < 0 || index > 2)
		{
			index = 0;
		}
		bottom_cmds = bottom_area_layouts[index];
		// 关闭所有的部件
		for (int i = 0; i < bottom_area_layouts.Length; ++i)
		{
			bottom_area_layouts[i].gameObject.SetActive(false);
		}

		// 只开一个
		bottom_cmds.gameObject.SetActive(true);
		bottom_cmds.Init();
		bottom_cmds.Refreash();
		// The newly activated layout is given the stored current_mode, so switching layouts keeps
		// the bottom area in the same mode.
		bottom_cmds.ChangeMode(current_mode);

		// 位置变化
		rt_bot = bottom_cmds.GetComponent<RectTransform>();

		// 修正位置
		Switch_STGUI(is_open, false);
	}

	public void UpdateSecond()
	{
		// Played time is truncated to whole seconds. For example, 125.7 s becomes 125, which gives
		// 2 minutes and 5 seconds and displays as "2:05". Minutes are not padded.
		int time_total_second = (int)STG.self.played_time;
		int time_minite = time_total_second / 60;
		int time_second = time_total_second - time_minite * 60;
		txt_time.text = string.Format("{0}:{1}", time_minite.ToString("0"), time_second.ToString("00"));
	}

	/// <summary>
	/// 刷新全部的逻辑
	/// </summary>
	public void Refreash()
	{
		// Clears the dirty flag before refreshing, so a refresh request raised during the refresh
		// stays set.
		dirty = false;
		bottom_cmds.Refreash();
	}

	public void OnBtnClick_Pause()
	{
		UI_CP_POP_PAUSE ui_pause = SingletonCMN<UI_Manager>.self.StackWindow<UI_CP_POP_PAUSE>("pop_pause_cp");
		ui_pause.Show(true);
	}

	public void ClearSelect()
	{
		eqbtn_context.OnClk_Panel();
	}

	public void SwitchDragging(bool dragging)
	{
		DRAG_BAR.SetActive(dragging);
	}

	public void SetMovieState(bool show, bool use_ani = true)
	{
		if (show == true)
		{
			STG.self.ui.movie.Show();
			Switch_STGUI(false, use_ani);
		}
		else
		{
			STG.self.ui.movie.Hide(0f);
			Switch_STGUI(true, use_ani);
		}
	}

	public void SetCommonElements(bool v)
	{
		Switch_STGUI(v, true);
	}

	/// <summary>
	/// Tracks the HUD state that the last Switch_STGUI call left. Animation only plays when a
	/// request differs from this value.
	/// </summary>
	bool is_open = true;
	// --------------
	// UI 出来退回去动画部分
	// --------------
	bool inited = false;
	RectTransform rt_top;
	RectTransform rt_bot;
	RectTransform rt_left;
	RectTransform rt_right;
	CanvasGroup cg_top;
	CanvasGroup cg_bot;
	CanvasGroup cg_left;
	CanvasGroup cg_right;
	public CanvasGroup cg_center;
	/// <summary>
	/// Hidden positions are +200 for the top, -300 for the bottom, -400 for the left and +400 for
	/// the right. Open puts all four at anchor 0 with alpha 1. The center group only fades and
	/// never moves.
	/// </summary>
	public void Switch_STGUI(bool open, bool use_ani = true, float time = 0.5f)
	{
		// 截图模式永远 关闭
		if (STG_Debug.is_capture_mod == true)
		{
			open = false;
			use_ani = false;
		}

		// On the first call the transforms and canvas groups are cached. is_open is set to the
		// opposite of the request, so an animated first call always plays its tween.
		if (inited == false)
		{
			rt_top = top.GetComponent<RectTransform>();
			rt_bot = part_bottom.GetComponent<RectTransform>();
			rt_left = boss_text.GetComponent<RectTransform>();
			rt_right = minimap.GetComponent<RectTransform>();
			cg_top = top.GetComponent<CanvasGroup>();
			cg_bot = part_bottom.GetComponent<CanvasGroup>();
			cg_left = boss_text.GetComponent<CanvasGroup>();
			cg_right = minimap.GetComponent<CanvasGroup>();
			inited = true;
			is_open = !open;
		}

		// Hiding the HUD also leaves selection mode and closes any open hero menu, so no hidden
		// menu or selection stays active.
		if (open == false)
		{
			// 防止出现一些小bug
			STG.self.ExitSelecting();
			heromenu_manager.CloseCurMenu();
		}

		// The tween runs only when animation is requested and the state actually changes.
		// Otherwise everything is snapped straight to the final open or hidden layout.
		if (use_ani == true && is_open != open)
		{
			// 切换打开关闭的动画
			if (open == true)
			{
				// Each panel is first snapped to its hidden position and zero alpha, so the
				// slide-in always starts from the same place.
				rt_top.DOAnchorPosY(200, 0);
				rt_bot.DOAnchorPosY(-300, 0);
				rt_left.DOAnchorPosX(-400, 0);
				rt_right.DOAnchorPosX(400, 0);

				cg_top.DOFade(0f, 0f);
				cg_bot.DOFade(0f, 0f);
				cg_left.DOFade(0f, 0f);
				cg_right.DOFade(0f, 0f);
				cg_center.DOFade(0f, 0f);

				rt_top.DOAnchorPosY(0, time);
				rt_bot.DOAnchorPosY(0, time);
				rt_left.DOAnchorPosX(0, time);
				rt_right.DOAnchorPosX(0, time);

				cg_top.DOFade(1f, time);
				cg_bot.DOFade(1f, time);
				cg_left.DOFade(1f, time);
				cg_right.DOFade(1f, time);
				cg_center.DOFade(1f, time);
			}
			else
			{
				// close
				rt_top.DOAnchorPosY(0, 0);
				rt_bot.DOAnchorPosY(0, 0);
				rt_left.DOAnchorPosX(0, 0);
				rt_right.DOAnchorPosX(0, 0);

				cg_top.DOFade(1f, 0);
				cg_bot.DOFade(1f, 0);
				cg_left.DOFade(1f, 0);
				cg_right.DOFade(1f, 0);
				cg_center.DOFade(1f, 0);


				rt_top.DOAnchorPosY(200, time);
				rt_bot.DOAnchorPosY(-300, time);
				rt_left.DOAnchorPosX(-400, time);
				rt_right.DOAnchorPosX(400, time);

				cg_top.DOFade(0f, time);
				cg_bot.DOFade(0f, time);
				cg_left.DOFade(0f, time);
				cg_right.DOFade(0f, time);
				cg_center.DOFade(0f, time);
			}
		}
		else
		{
			// 直接赋值初始状态
			if (open == true)
			{
				rt_top.DOAnchorPosY(0, 0);
				rt_bot.DOAnchorPosY(0, 0);
				rt_left.DOAnchorPosX(0, 0);
				rt_right.DOAnchorPosX(0, 0);

				cg_top.DOFade(1f, 0);
				cg_bot.DOFade(1f, 0);
				cg_left.DOFade(1f, 0);
				cg_right.DOFade(1f, 0);
				cg_center.DOFade(1f, 0);
			}
			else
			{
				rt_top.DOAnchorPosY(200, 0);
				rt_bot.DOAnchorPosY(-300, 0);
				rt_left.DOAnchorPosX(-400, 0);
				rt_right.DOAnchorPosX(400, 0);

				cg_top.DOFade(0f, 0);
				cg_bot.DOFade(0f, 0);
				cg_left.DOFade(0f, 0);
				cg_right.DOFade(0f, 0);
				cg_center.DOFade(0f, 0);
			}
		}
		is_open = open;

	}

	public void StartGameProcess()
	{
		StartCoroutine(proc_StartGameProcess());
	}

	/// <summary>
	/// The camera jumps instantly to the level start point, one unit lower, before the game starts.
	/// After 1.5 s the movie overlay is hidden and the HUD slides in.
	/// </summary>
	IEnumerator proc_StartGameProcess()
	{
		// 使用相机看向关卡
		STG.self.cam.LookAt(STG.toWP(STG.level_data.start_pos) + new Vector2(0, -1), 0f, null);
		STG.self.cam.DoIniOrtht();

		SingletonCMN<SFX>.self.Play(SFX.lib.ac_cam_gamestart, SoundChannel.UI, true);
		STG.self.StartGame();

		// 逐渐显现UI
		yield return new WaitForSeconds(1.5f);
		STG.self.ui.SetMovieState(false, true);
	}

	public void OpenHeroMenu(HeroMenu menu)
	{
		heromenu_manager.OpenMenu(menu);
		// The bottom command area is put into mode NONE while a hero menu is open.
		bottom_cmds.TryChangeMode(UI_STG_BOTTOM.SHOW_MODE.NONE);
	}

	public void CloseHeroMenu()
	{
		heromenu_manager.CloseCurMenu();
	}

	/// <summary>
	/// Only z changes: it is set to the negated main camera z, and x and y are returned unchanged.
	/// With the camera at z = -10, the result has z = 10.
	/// </summary>
	public Vector3 WorldToUIPos(Vector3 wp)
	{
		wp.z = Camera.main.transform.position.z * -1;
		return wp;
	}
}
