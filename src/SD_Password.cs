/*
 * Parses password rows (name, password type, code text, reward object) and registers each one
 * under its name.
 */
using UnityEngine;
public class SD_Password : SDBase<SD_Password>
{
	public enum PasswordType{
		NORMAL,
		SP
	}
	public PasswordType type;
	public string code;
	
	public ParsableObject reward;


	public override void ParseLine(string[] line)
	{		

		int ind = 0;
		Fill(line[ind++] , out name);
		FillEnum<PasswordType> (line [ind++], out type);
		Fill(line[ind++],out code);
		Fill(line[ind++],out reward);
		
		AddItemToDictionary (this);
	}

	

}
