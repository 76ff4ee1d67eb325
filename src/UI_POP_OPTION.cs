/*
 * Options window that binds sliders and toggles to fields of GlobalObject.settings through getter
 * and setter pairs. Every Show calls RenderLocalizedContent, which rebinds all controls. The first
 * call also opens tab 0 and makes each later tab switch rebind again. Hide saves the settings and,
 * when an STG instance exists, refreshes its bottom layout.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UI_POP_OPTION : UI_WINDOW
{
	//GENERAL
	[Header("GENERAL")]
	public UI_OPT_SLIDER slide_music;
	public UI_OPT_SLIDER slide_sfx;
	public UI_OPT_SLIDER slide_amb;
	public UI_OPT_SLIDER slide_voice;
	public UI_OPT_SLIDER slide_scale;

	/// <summary>
	/// Must stay in ascending order for the range check in the resolution toggles.
	/// </summary>
	public readonly float[] RESOLUTION = new float[]{0.4f, 0.6f, 1.0f};
	public List<UI_OPT_TOGGLE>toggles_resolution;


	/// <summary>
	/// Matched exactly, so any other target rate leaves every fps toggle off.
	/// </summary>
	public readonly int[]FPS = new int[]{30, 60};
	public List<UI_OPT_TOGGLE>toggles_fps;
	//BATTLE
	[Header("BATTLE")]
	public UI_OPT_TOGGLE toggle_show_atk_move_rad;
	public UI_OPT_TOGGLE toggle_hide_hp_bar;
	public UI_OPT_TOGGLE toggle_layout0;
	public UI_OPT_TOGGLE toggle_layout1;
	public UI_OPT_TOGGLE toggle_layout2;
	public MulSp msp_layout;

	//LANGUAGE
	[Header("LANGUAGE")]
	public List<UI_OPT_TOGGLE>list_toggles_lan = new List<UI_OPT_TOGGLE>();
	public TMP_FontAsset font_asset;

	public GameObject btn_language;
	private bool inited = false;
	public override void Show(bool sfx = true){
		base.Show(sfx);
		RenderLocalizedContent();
		// The language button appears only when no STG instance exists.
		btn_language.SetActive(STG.self == null);
	}

	public override void RenderLocalizedContent(){
		base.RenderLocalizedContent();
		// The tab hookup runs once. SetPage(0) happens before the handler is assigned, so that
		// first switch does not recurse into this method.
		if(!inited)
		{
			inited = true;
			var tg = GetComponent<UI_TabGroup>();
			tg.SetPage(0);
			// Plain assignment replaces any other handler on Event_OnPageSwitch.
			tg.Event_OnPageSwitch = (int page)=>{
				RenderLocalizedContent();
			};
		}
		slide_music.SetUp(0, 1, ()=>{return SingletonCMN<GlobalObject>.self.settings.music_volume;}, (float v)=>{SingletonCMN<GlobalObject>.self.settings.music_volume = v;});
		slide_sfx.SetUp(0, 1, ()=>{return SingletonCMN<GlobalObject>.self.settings.sfx_volume;}, (float v)=>{SingletonCMN<GlobalObject>.self.settings.sfx_volume = v;});
		slide_amb.SetUp(0, 1, ()=>{return SingletonCMN<GlobalObject>.self.settings.amb_volume;}, (float v)=>{SingletonCMN<GlobalObject>.self.settings.amb_volume = v;});
		slide_voice.SetUp(0, 1, ()=>{return SingletonCMN<GlobalObject>.self.settings.voice_volume;}, (float v)=>{SingletonCMN<GlobalObject>.self.settings.voice_volume = v;});

		// Maps slider 0..1 onto ui_scale 0.5..1. ui_scale 0.75 shows as 0.5, and slider 0.2 stores
		// 0.6. Clamp01 caps the stored value at 1.
		slide_scale.SetUp(0, 1, ()=>{return (SingletonCMN<GlobalObject>.self.settings.ui_scale - 0.5f) / 0.5f;}, (float v)=>{SingletonCMN<GlobalObject>.self.settings.ui_scale = Mathf.Clamp01(v*0.5f+0.5f);});

		for (int i = 0; i < toggles_resolution.Count; i++)
		{
			// Copies i because a for loop shares one variable across iterations; the lambdas would
			// otherwise all see the final count.
			int closuer = i;
			toggles_resolution[i].SetUp(()=>
			{
				// Toggle i is on when the value lies in the range RESOLUTION[i] up to but not
				// including the next entry. For example 0.7 turns on the 0.6 toggle, 1.0 turns on
				// the last toggle, and a value below 0.4 turns none on.
				if(SingletonCMN<GlobalObject>.self.settings.resolution_percent >= RESOLUTION[closuer])
				{
					if(closuer + 1 < RESOLUTION.Length && SingletonCMN<GlobalObject>.self.settings.resolution_percent >= RESOLUTION[closuer+1])
						return false;
					return true;
				}
				return false;
			},
			(bool value)=>{
				// Only turning a toggle on writes and applies the setting. Turning one off changes
				// nothing.
				if(value)
				{
					SingletonCMN<GlobalObject>.self.settings.resolution_percent = RESOLUTION[closuer];
					SingletonCMN<GlobalObject>.self.settings.ApplySetting();
				}
			});
		}

		for (int i = 0; i < toggles_fps.Count; i++)
		{
			int closuer = i;
			toggles_fps[i].SetUp(()=>
			{
				return SingletonCMN<GlobalObject>.self.settings.target_frame_rate == FPS[closuer];
			},
			(bool value)=>{
				// Unlike the resolution toggles, this writes and applies for both true and false.
				SingletonCMN<GlobalObject>.self.settings.target_frame_rate = FPS[closuer];
				SingletonCMN<GlobalObject>.self.settings.ApplySetting();
			});
		}

		toggle_show_atk_move_rad.SetUp(()=>SingletonCMN<GlobalObject>.self.settings.stg_show_atk_move_radius,
			(bool v)=>{
				SingletonCMN<GlobalObject>.self.settings.stg_show_atk_move_radius = v;}
		);

		toggle_hide_hp_bar.SetUp(()=>SingletonCMN<GlobalObject>.self.settings.hide_hp_bar_when_full,
			(bool v)=>{
				SingletonCMN<GlobalObject>.self.settings.hide_hp_bar_when_full = v;}
		);


		// The setters ignore v. Each selects its own layout index and updates the preview sprite
		// to match.
		toggle_layout0.SetUp(()=>SingletonCMN<GlobalObject>.self.settings.layout_selected == 0,
			(bool v)=>{
				SingletonCMN<GlobalObject>.self.settings.layout_selected = 0;
				msp_layout.setSprite(SingletonCMN<GlobalObject>.self.settings.layout_selected, true);
			}
		);
		toggle_layout1.SetUp(()=>SingletonCMN<GlobalObject>.self.settings.layout_selected == 1,
			(bool v)=>{
				SingletonCMN<GlobalObject>.self.settings.layout_selected = 1;
				msp_layout.setSprite(SingletonCMN<GlobalObject>.self.settings.layout_selected, true);
			}
		);
		toggle_layout2.SetUp(()=>SingletonCMN<GlobalObject>.self.settings.layout_selected == 2,
			(bool v)=>{
				SingletonCMN<GlobalObject>.self.settings.layout_selected = 2;
				msp_layout.setSprite(SingletonCMN<GlobalObject>.self.settings.layout_selected, true);
			}
		);
		// Syncs the preview with the stored layout on every render.
		msp_layout.setSprite(SingletonCMN<GlobalObject>.self.settings.layout_selected, true);

		for(int i = 0; i < list_toggles_lan.Count; i++)
		{
			// The toggle index is cast to LocalizedLanguage, so list order must follow that enum's
			// values.
			int closure = i;
			list_toggles_lan[i].SetUp(
				()=> {return (int)(SingletonCMN<GlobalLocalization>.self.cur_language) == closure;},
				(bool v) => {
					if(v){
						SingletonCMN<GlobalObject>.self.settings.language = (LocalizedLanguage)closure;
						SingletonCMN<GlobalLocalization>.self.ChangeLanguage(SingletonCMN<GlobalObject>.self.settings.language);
					}
				}
			);
		}
	}

	/// <summary>
	/// Settings are saved on every close, whether or not anything changed.
	/// </summary>
	public override void Hide(bool sfx = true){
		base.Hide(sfx);
		SingletonCMN<GlobalObject>.self.Save_Setting();
		if(STG.self != null)
			STG.self.ui.UpdateBottomLayout();
	}

	public void OnBtn_RealName()
	{
	}
}
