/*
 * Saved state of one chapter: unlock and completion flags plus the highest difficulty cleared,
 * converted to and from a DynOb. Completing a chapter unlocks every chapter whose config index is
 * one higher, through GlobalObject.
 */
using UnityEngine;

public class SaveData_Chapter : ISaveData
{
	public string sd_name;

	public bool completed;

	public int max_diff_completed;

	private bool m_unlocked;

	public bool unlocked
	{
		get
		{
			// BARREN counts as unlocked whenever at least two tutorial levels are completed,
			// whatever m_unlocked holds; the setter only ever changes m_unlocked.
			if (sd_name == "BARREN" && SingletonCMN<GlobalObject>.self.main.tut_completed_levels >= 2)
			{
				return true;
			}
			return m_unlocked;
		}
		set
		{
			m_unlocked = value;
		}
	}

	public SaveData_Chapter()
	{
		unlocked = false;
		completed = false;
		// -1 marks that no difficulty has been cleared, but LoadOb falls back to 0 when the key is
		// missing.
		max_diff_completed = -1;
	}

	public void Unlock()
	{
		unlocked = true;
	}

	public void OnChapterComplete(int diff)
	{
		completed = true;
		SD_Chapter sD_Chapter = SDBase<SD_Chapter>.dic[sd_name];
		foreach (SD_Chapter value in SDBase<SD_Chapter>.dic.Values)
		{
			if (value.index == sD_Chapter.index + 1)
			{
				SingletonCMN<GlobalObject>.self.AcquireData_CHAPTER(value.name).Unlock();
			}
		}
		// Mathf.Max keeps the best result, so clearing difficulty 1 after difficulty 2 leaves 2.
		max_diff_completed = Mathf.Max(diff, max_diff_completed);
	}

	public DynOb SaveOb()
	{
		DynOb dynOb = new DynOb();
		dynOb.SetKey("sd_name", sd_name);
		// The getter is used, so BARREN's tutorial override is written out as true.
		dynOb.SetKey("unlocked", unlocked);
		// The bool goes under the "completed_times" key, and LoadOb reads the same key back.
		dynOb.SetKey("completed_times", completed);
		dynOb.SetKey("max_diff_completed", max_diff_completed);
		return dynOb;
	}

	public void LoadOb(DynOb ob)
	{
		sd_name = ob.GetKey_String("sd_name", "");
		unlocked = ob.GetKey_Bool("unlocked", defaultValue: false);
		completed = ob.GetKey_Bool("completed_times", defaultValue: false);
		max_diff_completed = ob.GetKey_Int("max_diff_completed", 0);
	}
}
