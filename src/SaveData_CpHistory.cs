using System.Collections.Generic;

/// <summary>
/// Plain record of one chapter run; it has no SaveOb or LoadOb of its own.
/// </summary>
public class SaveData_CpHistory
{
	public string chapter;

	public string hero;

	public int difficulty;

	public bool result;

	public float datetime;

	public int level_completed;

	public List<string> techs;
}
