/*
 * Stores one chapter run (hero, difficulty, result, levels cleared and techs taken) and converts
 * it to and from a DynOb.
 */
using System.Collections.Generic;

/// <summary>
/// Record of one chapter run, saved in the main save's history list.
/// </summary>
public class SaveData_CpHistory : ISaveData
{
	public string chapter;

	public string hero;

	public int difficulty;

	public bool result;

	public float datetime;

	public int level_completed;

	public List<string> techs = new List<string>();

	public DynOb SaveOb()
	{
		DynOb ob = new DynOb();
		ob.SetKey("chapter", chapter);
		ob.SetKey("hero", hero);
		ob.SetKey("difficulty", difficulty);
		ob.SetKey("result", result);
		ob.SetKey("datetime", datetime);
		ob.SetKey("level_completed", level_completed);
		ob.SetKey("techs", techs);
		return ob;
	}

	public void LoadOb(DynOb ob)
	{
		chapter = ob.GetKey_String("chapter", "");
		hero = ob.GetKey_String("hero", "");
		difficulty = ob.GetKey_Int("difficulty", 0);
		result = ob.GetKey_Bool("result", false);
		datetime = ob.GetKey_Float("datetime", 0);
		level_completed = ob.GetKey_Int("level_completed", 0);
		// The list is cleared first so that loading into an object that already holds data
		// replaces the techs instead of appending to them.
		techs.Clear();
		foreach (var tech in ob.GetKey_List("techs"))
		{
			// Each stored element is turned back into a string with ToString.
			techs.Add(tech.ToString());
		}
	}
}
