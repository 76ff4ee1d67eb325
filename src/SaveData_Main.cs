/*
 * Root save record holding tutorial progress, purchase flag, per-hero, per-achievement and
 * per-chapter records keyed by name, chapter run history and a few flags. SaveList writes each
 * dictionary as a DynOb of child DynObs, and LoadList rebuilds a dictionary by creating a fresh
 * record per key. TA_RegLogin logs in to TAManager with either the stored or a new fake id, then
 * passes on the last save time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SaveData_Main
{
	[MustSave]
	public int tut_completed_levels;

	[MustSave]
	public bool game_purchased;

	// 本地私有数据
	[MustSave]
	public Dictionary<string, SaveData_Hero> dic_hero = new Dictionary<string, SaveData_Hero>();

	[MustSave]
	public Dictionary<string, SaveData_ACH> dic_ach = new Dictionary<string, SaveData_ACH>();

	[MustSave]
	public Dictionary<string, SaveData_Chapter> dic_chapter = new Dictionary<string, SaveData_Chapter>();

	[MustSave]
	public List<SaveData_CpHistory> list_cp_history = new List<SaveData_CpHistory>();

	[MustSave]
	public DynOb open_dic = new DynOb();

	// fake device num
	[MustSave]
	public string fake_id = "";

	[MustSave]
	public string last_save_time;

	[MustSave]
	public bool opened_quest;

	[MustSave]
	public bool pop_store_review;

	/// <summary>
	/// Only the hero records are cleared; the other collections and flags are left as they are.
	/// </summary>
	public void InitAsNew()
	{
		dic_hero.Clear();
	}

	public void TA_RegLogin(bool use_new_fake_id = false, string new_fake_id = null)
	{
		if (use_new_fake_id)
		{
			SingletonCMN<TAManager>.self.Login(new_fake_id);
			fake_id = new_fake_id;
		}
		else
		{
			SingletonCMN<TAManager>.self.Login(fake_id);
		}
		// An empty or unparsable time is reported as DateTime.MinValue.
		if (string.IsNullOrEmpty(last_save_time) || !DateTime.TryParse(last_save_time, out var result))
		{
			result = DateTime.MinValue;
		}
		SingletonCMN<TAManager>.self.UpdateLoginInfo(result);
	}

	public DynOb SaveOb()
	{
		DynOb dynOb = new DynOb();
		SaveList("ob_hero", dic_hero, dynOb);
		SaveList("ob_ach", dic_ach, dynOb);
		SaveList("ob_chapter", dic_chapter, dynOb);
		dynOb.SetKey("list_cp_history", list_cp_history.ConvertAll(h => h.SaveOb()));
		dynOb.SetKey("open_dic", open_dic);
		dynOb.SetKey("tut_completed_levels", tut_completed_levels);
		dynOb.SetKey("game_purchased", game_purchased);
		// The current time is written, not the field, which keeps the value read by LoadOb; it
		// uses the local culture format that TryParse reads back.
		dynOb.SetKey("last_save_time", DateTime.Now.ToString());
		dynOb.SetKey("fake_id", fake_id);
		dynOb.SetKey("opened_quest", opened_quest);
		dynOb.SetKey("pop_store_review", pop_store_review);
		return dynOb;
	}

	public void LoadOb(DynOb ob)
	{
		LoadList("ob_hero", dic_hero, ob);
		LoadList("ob_ach", dic_ach, ob);
		LoadList("ob_chapter", dic_chapter, ob);
		list_cp_history.Clear();
		foreach (DynOb item in ob.GetKey_List("list_cp_history"))
		{
			SaveData_CpHistory history = new SaveData_CpHistory();
			history.LoadOb(item);
			list_cp_history.Add(history);
		}
		open_dic = ob.GetKey_Obj("open_dic");
		// A missing "open_dic" key is replaced by an empty DynOb, so later code always sees an
		// object.
		if (open_dic == null)
		{
			open_dic = new DynOb();
		}
		tut_completed_levels = ob.GetKey_Int("tut_completed_levels", 0);
		game_purchased = ob.GetKey_Bool("game_purchased", false);
		opened_quest = ob.GetKey_Bool("opened_quest", false);
		pop_store_review = ob.GetKey_Bool("pop_store_review", false);
		fake_id = ob.GetKey_String("fake_id", "");
		last_save_time = ob.GetKey_String("last_save_time", "");
	}

	public void SaveList<T>(string name, Dictionary<string, T> dic, DynOb ob) where T : ISaveData
	{
		DynOb dynOb = new DynOb();
		foreach (string key in dic.Keys)
		{
			dynOb.SetKey(key, dic[key].SaveOb());
		}
		ob.SetKey(name, dynOb);
	}

	public void LoadList<T>(string name, Dictionary<string, T> dic, DynOb ob) where T : ISaveData, new()
	{
		DynOb key_Obj = ob.GetKey_Obj(name);
		// Clearing first makes the load replace the dictionary's contents instead of merging them.
		dic.Clear();
		foreach (string key in key_Obj.dic_values.Keys)
		{
			DynOb key_Obj2 = key_Obj.GetKey_Obj(key);
			// new T() needs a parameterless constructor, so constructor defaults such as
			// max_diff_completed = -1 are set before LoadOb overwrites them.
			T val = new T();
			val.LoadOb(key_Obj2);
			dic.Add(key, val);
		}
	}
}
