/*
 * Parses tech rows and supplies the tech's icon, localized name and localized description, all
 * keyed by the row name.
 */
using UnityEngine;
public class SD_Tech : SDBase<SD_Tech>
{
	public enum FunctionType{
		PS,//passive skill
		CMD_CHANGE,
		CMD_UP, //link to main tech
	}

	public string hero;//HERO
	public int unlock_level;
	public float level;

	public string dummy_name;

	public string dummy_des;

	public FunctionType function_type;
	public string unique_id;
	public string new_cmd;
	public string target_cmd ;
	public string link_cmd_up;


	public override void ParseLine(string[] line)
	{		
		
        int ind = 0;
        Fill(line[ind++],out name);
        Fill(line[ind++],out hero);
		Fill(line[ind++],out unlock_level);
		{
			 Fill(line[ind++],out level);
			 Fill(line[ind++],out dummy_name);
			 Fill(line[ind++],out dummy_des);
		}
	
		// The enum type argument is inferred from the function_type field.
		FillEnum(line[ind++],out function_type);
		Fill(line[ind++],out unique_id);
		Fill(line[ind++], out new_cmd);
		Fill(line[ind++], out target_cmd);
		Fill(line[ind++], out link_cmd_up);
        AddItemToDictionary(this);
	}


	internal Sprite GetIconSp()
	{
		return IconDic.self.Get("tech",name);
	}


	public string GetLocalizedName(){
		return SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TECH_NAME" , name);
	}

	public string GetLocalizedDes(){
		return SingletonCMN<GlobalLocalization>.self.GetLocalizedString("TECH_DES" , name);
	}
	
}
