/*
 * Stores user settings and hotkeys and converts them to and from a DynOb. ApplySetting pushes the
 * frame rate, resolution and language to the engine and localization. SaveData_Key maps each
 * HotKeys action to a KeyCode. It starts from built-in defaults, saves each key by name, and on
 * load overrides only the actions whose names are present. SetKey rebinds an action by swapping
 * with any action that already holds the key, then saves the settings and refreshes the hotkey
 * texts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SaveData_Setting : ISaveData
{
	public float music_volume;

	public float sfx_volume;

	public float amb_volume;

	public float voice_volume;

	public float resolution_percent;

	public float target_frame_rate;

	public float ui_scale;

	public bool stg_troop_btn_use_continous_click;

	public bool stg_show_atk_move_radius;

	public bool stg_cmd_interaction_reverse;

	public bool debug_use_bt;

	public bool hide_hp_bar_when_full = true;

	public LocalizedLanguage language = LocalizedLanguage.en;

	public int layout_selected = 0;

	public SaveData_Key hotkey_setting = new SaveData_Key();

	/// <summary>
	/// Restores defaults and applies them at once; layout_selected, debug_use_bt and the hotkeys
	/// are not reset here.
	/// </summary>
	public void Init()
	{
		music_volume = 1f;
		sfx_volume = 1f;
		amb_volume = 1f;
		voice_volume = 1f;
		ui_scale = 1f;
		resolution_percent = 1f;
		target_frame_rate = 60f;
		stg_troop_btn_use_continous_click = true;
		stg_show_atk_move_radius = true;
		stg_cmd_interaction_reverse = false;
		hide_hp_bar_when_full = true;
		language = SingletonCMN<GlobalLocalization>.self.default_language;
		ApplySetting();
	}

	public DynOb SaveOb()
	{
		DynOb dynOb = new DynOb();
		dynOb.SetKey("music_volume", music_volume);
		dynOb.SetKey("sfx_volume", sfx_volume);
		dynOb.SetKey("amb_volume", amb_volume);
		dynOb.SetKey("voice_volume", voice_volume);
		dynOb.SetKey("resolution_percent", resolution_percent);
		dynOb.SetKey("target_frame_rate", target_frame_rate);
		dynOb.SetKey("ui_scale", ui_scale);
		dynOb.SetKey("stg_troop_btn_use_continous_click", stg_troop_btn_use_continous_click);
		dynOb.SetKey("stg_show_atk_move_radius", stg_show_atk_move_radius);
		dynOb.SetKey("stg_cmd_interaction_reverse", stg_cmd_interaction_reverse);
		dynOb.SetKey("hide_hp_bar_when_full", hide_hp_bar_when_full);
		// Cast to Enum for storage; it is read back with GetKey_Enum against default_language.
		dynOb.SetKey("language", (Enum)language);
		dynOb.SetKey("layout_selected", layout_selected);
		dynOb.SetKey("hotkeys", hotkey_setting.SaveOb());
		return dynOb;
	}

	public void LoadOb(DynOb ob)
	{
		// Missing keys load differently from Init: volumes, resolution and frame rate become 0 and
		// stg_cmd_interaction_reverse becomes true, where Init gives 1, 60 and false.
		music_volume = ob.GetKey_Float("music_volume", 0f);
		sfx_volume = ob.GetKey_Float("sfx_volume", 0f);
		amb_volume = ob.GetKey_Float("amb_volume", 0f);
		voice_volume = ob.GetKey_Float("voice_volume", 0f);
		resolution_percent = ob.GetKey_Float("resolution_percent", 0f);
		target_frame_rate = ob.GetKey_Float("target_frame_rate", 0f);
		ui_scale = ob.GetKey_Float("ui_scale", 1f);
		stg_troop_btn_use_continous_click = ob.GetKey_Bool("stg_troop_btn_use_continous_click", defaultValue: true);
		stg_show_atk_move_radius = ob.GetKey_Bool("stg_show_atk_move_radius", defaultValue: true);
		stg_cmd_interaction_reverse = ob.GetKey_Bool("stg_cmd_interaction_reverse", defaultValue: true);
		hide_hp_bar_when_full = ob.GetKey_Bool("hide_hp_bar_when_full", defaultValue: true);
		language = ob.GetKey_Enum("language", SingletonCMN<GlobalLocalization>.self.default_language);
		layout_selected = ob.GetKey_Int("layout_selected", 0);
		// Loads into the existing object, so actions absent from the saved data keep their current
		// binding.
		hotkey_setting.LoadOb(ob.GetKey_Obj("hotkeys"));
	}

	public void ApplySetting()
	{
		// The float is truncated, so 59.9 becomes 59.
		Application.targetFrameRate = (int)target_frame_rate;
		int systemWidth = Display.main.systemWidth;
		int systemHeight = Display.main.systemHeight;
		// The scale applies to the display's native size, e.g. 1920x1080 at 0.75 gives 1440x810,
		// and the mode is always fullscreen.
		Screen.SetResolution((int)((float)systemWidth * resolution_percent), (int)((float)systemHeight * resolution_percent), fullscreen: true);
		SingletonCMN<GlobalLocalization>.self.ChangeLanguage(language);
	}
}
public class SaveData_Key : ISaveData
{
	/// <summary>
	/// Values are not in declaration order; CANCEL and NONE, at or below NONE, are reserved and
	/// SetKey never rebinds them.
	/// </summary>
	public enum HotKeys
	{
		CANCEL = -1,
		NONE = 0,
		CAM_HERO = 1,
		CAM_TROOP = 2,
		CAM_HOME = 3,
		CAM_UP = 19,
		CAM_DOWN = 20,
		CAM_LEFT = 21,
		CAM_RIGHT = 22,
		CMD_TROOP = 4,
		CMD_BUILD = 5,
		CMD_SKILL = 6,
		CMD_ITEM = 7,
		CMD_1 = 8,
		CMD_2 = 9,
		CMD_3 = 10,
		CMD_4 = 11,
		CMD_5 = 12,
		CMD_6 = 13,
		CMD_7 = 14,
		CMD_8 = 15,
		CMD_9 = 16
	}

	/// <summary>
	/// After Init this holds every HotKeys value, which LoadOb and GetKeyText rely on when they
	/// read keys[value].
	/// </summary>
	public Dictionary<HotKeys, KeyCode> keys = new Dictionary<HotKeys, KeyCode>();

	public SaveData_Key()
	{
		Init();
	}

	public void Init()
	{
		keys.Clear();
		keys.Add(HotKeys.CANCEL, KeyCode.Escape);
		keys.Add(HotKeys.NONE, KeyCode.None);
		keys.Add(HotKeys.CAM_HERO, KeyCode.Space);
		keys.Add(HotKeys.CAM_TROOP, KeyCode.F1);
		keys.Add(HotKeys.CAM_HOME, KeyCode.F2);
		keys.Add(HotKeys.CAM_UP, KeyCode.UpArrow);
		keys.Add(HotKeys.CAM_DOWN, KeyCode.DownArrow);
		keys.Add(HotKeys.CAM_LEFT, KeyCode.LeftArrow);
		keys.Add(HotKeys.CAM_RIGHT, KeyCode.RightArrow);
		keys.Add(HotKeys.CMD_TROOP, KeyCode.Q);
		keys.Add(HotKeys.CMD_BUILD, KeyCode.W);
		keys.Add(HotKeys.CMD_SKILL, KeyCode.E);
		keys.Add(HotKeys.CMD_ITEM, KeyCode.R);
		keys.Add(HotKeys.CMD_1, KeyCode.Alpha1);
		keys.Add(HotKeys.CMD_2, KeyCode.Alpha2);
		keys.Add(HotKeys.CMD_3, KeyCode.Alpha3);
		keys.Add(HotKeys.CMD_4, KeyCode.Alpha4);
		keys.Add(HotKeys.CMD_5, KeyCode.Alpha5);
		keys.Add(HotKeys.CMD_6, KeyCode.Alpha6);
		keys.Add(HotKeys.CMD_7, KeyCode.Alpha7);
		keys.Add(HotKeys.CMD_8, KeyCode.Alpha8);
		keys.Add(HotKeys.CMD_9, KeyCode.Alpha9);
	}

	public void LoadOb(DynOb ob)
	{
		// Each action looks up its own name and falls back to its current binding when that name
		// is absent.
		foreach (HotKeys value in Enum.GetValues(typeof(HotKeys)))
		{
			keys[value] = ob.GetKey_Enum(value.ToString(), keys[value]);
		}
	}

	public DynOb SaveOb()
	{
		DynOb dynOb = new DynOb();
		foreach (KeyValuePair<HotKeys, KeyCode> key in keys)
		{
			// KeyCodes are stored as their enum names, which LoadOb parses back with GetKey_Enum.
			dynOb.SetKey(key.Key.ToString(), key.Value.ToString());
		}
		return dynOb;
	}

	/// <summary>
	/// get display string for the hotkey's KeyCode
	/// </summary>
	/// <param name="hotkey"></param>
	/// <returns></returns>
	public static string GetKeyText(HotKeys hotkey)
	{
		// Static, so it reads the global settings' bindings rather than any particular instance.
		KeyCode keyCode = SingletonCMN<GlobalObject>.self.settings.hotkey_setting.keys[hotkey];
		string result;
		switch (keyCode)
		{
		case KeyCode.Alpha0:
			result = "0";
			break;
		case KeyCode.Alpha1:
			result = "1";
			break;
		case KeyCode.Alpha2:
			result = "2";
			break;
		case KeyCode.Alpha3:
			result = "3";
			break;
		case KeyCode.Alpha4:
			result = "4";
			break;
		case KeyCode.Alpha5:
			result = "5";
			break;
		case KeyCode.Alpha6:
			result = "6";
			break;
		case KeyCode.Alpha7:
			result = "7";
			break;
		case KeyCode.Alpha8:
			result = "8";
			break;
		case KeyCode.Alpha9:
			result = "9";
			break;
		case KeyCode.Keypad0:
			result = "Num 0";
			break;
		case KeyCode.Keypad1:
			result = "Num 1";
			break;
		case KeyCode.Keypad2:
			result = "Num 2";
			break;
		case KeyCode.Keypad3:
			result = "Num 3";
			break;
		case KeyCode.Keypad4:
			result = "Num 4";
			break;
		case KeyCode.Keypad5:
			result = "Num 5";
			break;
		case KeyCode.Keypad6:
			result = "Num 6";
			break;
		case KeyCode.Keypad7:
			result = "Num 7";
			break;
		case KeyCode.Keypad8 :
			result = "Num 8";
			break;
		case KeyCode.Keypad9 :
			result = "Num 9";
			break;
		case KeyCode.UpArrow:
			result = "↑";
			break;
		case KeyCode.DownArrow:
			result = "↓";
			break;
		case KeyCode.LeftArrow:
			result = "←";
			break;
		case KeyCode.RightArrow:
			result = "→";
			break;
		// Other keys show their enum name, e.g. KeyCode.Q gives "Q".
		default:
			result = keyCode.ToString();
			break;
		}
		return result;
	}

	public void SetKey(HotKeys key, KeyCode code)
	{
		if (key <= HotKeys.NONE)
		{
			return;
		}
		// Swap rule: with CMD_TROOP on Q and CMD_BUILD on W, SetKey(CMD_BUILD, Q) moves CMD_TROOP
		// to W. If the code belongs to CANCEL or NONE, the whole rebind is refused.
		foreach (KeyValuePair<HotKeys, KeyCode> key2 in keys)
		{
			if (key2.Value == code)
			{
				if (key2.Key <= HotKeys.NONE)
				{
					return;
				}
				// The break right after this write matters: the loop stops before it would
				// continue enumerating the changed dictionary.
				keys[key2.Key] = keys[key];
				break;
			}
		}
		keys[key] = code;
		SingletonCMN<GlobalObject>.self.Save_Setting();
		InputEventManager.RefreashAllText();
	}
}
