/*
 * Parses one mutation row per call, reading columns in a fixed order and registering the object by
 * name. The display name and description are not stored: each is fetched from localization, keyed
 * by the row name, whenever the property is read.
 */
using UnityEngine;
public enum MUTATION_TYPE{
	AMP,
	WEAPON,
	UNIT,
	GOOD,
	BAD,
	FIXED
}
public class SD_Mutation : SDBase<SD_Mutation>
{
	public MUTATION_TYPE type;
	public string stage;
	public float weight;
	public string dummy_name;
	public string dummy_des;

	public ParsableObject po_effect1;
	public ParsableObject po_effect2;
	public ParsableObject po_effect3;

	public override void ParseLine(string[] line)
	{		
		int ind = 0;
		Fill(line[ind++], out name);
		FillEnum<MUTATION_TYPE>(line[ind++], out type);
		Fill(line[ind++], out stage);
		Fill(line[ind++],out weight);
		Fill(line[ind++],out dummy_name);
		Fill(line[ind++],out dummy_des);
		Fill(line[ind++],out po_effect1);
		Fill(line[ind++],out po_effect2);
		Fill(line[ind++], out po_effect3);
	
		AddItemToDictionary (this);
	}

	/// <summary>
	/// Looked up again on each access; nothing is cached here.
	/// </summary>
	public string display_name{
		get{
			return SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MUTATION_NAME" , name);
		}
	}


	public string des{
		get{
			return SingletonCMN<GlobalLocalization>.self.GetLocalizedString("MUTATION_DES" , name);
		}
	}
}
