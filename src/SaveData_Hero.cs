/*
 * Tracks one hero's level, experience and obtained tech names, converted to and from a DynOb.
 * AddExp raises the level while experience exceeds the next threshold, reporting each step to
 * TAManager and GlobalEvent. From level 5 on, further levels need the game to be purchased.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SaveData_Hero : ISaveData
{
	public string sd_name;

	public int hero_level = 1;

	public float hero_exp;

	/// 购买并获得的科技池
	public List<object> obtained_techs = new List<object>();

	/// <summary>
	/// True for HARDCORE or if the game is purchased
	///   </summary>
	public bool unlocked => sd_name == "HARDCORE" || SingletonCMN<GlobalObject>.self.main.game_purchased;

	/// <summary>
	/// The threshold is linear: reaching level 3 takes 300 experience.
	/// </summary>
	public float GetExpForLevel(int next_level)
	{
		return next_level * 100;
	}

	public bool CanUpgrade(int level = -1)
	{
		if (level == -1)
		{
			level = hero_level;
		}
		// Levels below 5 can always be raised; from 5 on, only when game_purchased is set.
		if (level < 5)
		{
			return true;
		}
		if (!SingletonCMN<GlobalObject>.self.main.game_purchased)
		{
			return false;
		}
		return true;
	}

	public void AddExp(float value)
	{
		hero_exp += value;
		float expForLevel = GetExpForLevel(hero_level + 1);
		// The comparison is strict. Example: at level 1 with 0 exp, AddExp(450) passes the 200
		// threshold, leaving 250 exp at level 2; 250 is not above 300, so the loop stops. Exactly
		// 200 would not level up.
		while (hero_exp > expForLevel)
		{
			if (CanUpgrade())
			{
				hero_exp -= expForLevel;
				hero_level++;
				SingletonCMN<TAManager>.self.HeroOp(TAManager.HERO_ACTION.LV_UP, sd_name, hero_level);
				expForLevel = GetExpForLevel(hero_level + 1);
				SingletonCMN<GlobalEvent>.self.HERO_LEVEL_UP?.Invoke(sd_name, hero_level);
			}
			else
			{
				// When the level is capped, experience is clamped to the threshold instead of
				// piling up, and the loop ends.
				hero_exp = expForLevel;
				break;
			}
		}
	}

	public List<SD_Tech> GetNewUnlockTechs(int level)
	{
		List<SD_Tech> list = new List<SD_Tech>();
		foreach (SD_Tech value in SDBase<SD_Tech>.dic.Values)
		{
			if (value.hero == sd_name && value.unlock_level == level)
			{
				list.Add(value);
			}
		}
		return list;
	}

	/// <summary>
	/// Only reports to TAManager; unlocked is computed, so this changes no state.
	/// </summary>
	public void Unlock()
	{
		if (!unlocked)
		{
			SingletonCMN<TAManager>.self.HeroOp(TAManager.HERO_ACTION.UNLOCK, sd_name, hero_level);
		}
	}

	public DynOb SaveOb()
	{
		DynOb dynOb = new DynOb();
		dynOb.SetKey("sd_name", sd_name);
		dynOb.SetKey("hero_level", hero_level);
		dynOb.SetKey("hero_exp", hero_exp);
		// 记录曾经购买过的科技池
		dynOb.SetKey("obtained_techs", obtained_techs);
		return dynOb;
	}

	public void LoadOb(DynOb ob)
	{
		sd_name = ob.GetKey_String("sd_name", "");
		// A missing key loads as level 0, unlike the field's starting value of 1.
		hero_level = ob.GetKey_Int("hero_level", 0);
		hero_exp = ob.GetKey_Float("hero_exp", 0f);
		// 读取曾经购买过的科技池
		obtained_techs = ob.GetKey_List("obtained_techs");
	}

	public void OnHeroCompleteCP(SD_Chapter cp)
	{
	}

	public void OnGetTech(SD_Tech sd)
	{
		if (sd.hero != sd_name) return;
		// Techs of other heroes and names already held are ignored, so each name appears at most
		// once.
		if (obtained_techs.Contains(sd.name)) return;
		// 加入获得包池
		obtained_techs.Add(sd.name);
	}

}
