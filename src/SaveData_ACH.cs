/*
 * Holds one achievement's saved name, completed flag and progress count, and converts them to and
 * from a DynOb; date_acquired is neither written nor read.
 */
using UnityEngine;

public class SaveData_ACH : ISaveData
{
	public string sd_name;

	public bool completed;

	public int progress;

	public float date_acquired;

	public SaveData_ACH()
	{
		completed = false;
		progress = 0;
	}

	public DynOb SaveOb()
	{
		DynOb dynOb = new DynOb();
		dynOb.SetKey("sd_name", sd_name);
		dynOb.SetKey("completed", completed);
		dynOb.SetKey("progress", progress);
		return dynOb;
	}

	public void LoadOb(DynOb ob)
	{
		sd_name = ob.GetKey_String("sd_name", "");
		completed = ob.GetKey_Bool("completed", defaultValue: false);
		progress = ob.GetKey_Int("progress", 0);
	}

	/// <summary>
	/// 获取 max_progress (progress num) 配置
	/// </summary>
	/// <returns></returns>
	public int GetMaxProgress()
	{
		// Throws KeyNotFoundException if sd_name is not a configured achievement; a missing "num"
		// value gives a target of 1.
		return SDBase<SD_Ach>.dic[sd_name].main.GetAsInt("num", 1);
	}
}
