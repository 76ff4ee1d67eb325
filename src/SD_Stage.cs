/*
 * Parses stage rows and offers three lookups: a stage by its numeric index, the chapters whose
 * stage field names this stage, and the stage's icons from the "planet" category.
 */
using System.Collections.Generic;
using UnityEngine;
public class SD_Stage : SDBase<SD_Stage>
{
	public int index;
	public string display_name;
	public string type;
	public string des;
	public float weight;
	public override void ParseLine(string[] line)
	{		
        int ind = 0;
        Fill(line[ind++],out name);
		Fill(line[ind++],out index);
		Fill(line[ind++],out display_name);
		Fill(line[ind++],out type);
		Fill(line[ind++],out des);
		Fill(line[ind++],out weight);

        AddItemToDictionary(this);
	}
	public Sprite GetSmallImage(){
		// The small image uses the stage name with "_S" appended, so "lava" gives "lava_S".
		return IconDic.self.Get("planet" ,name +"_S" );
	}
	public Sprite GetImage(){
		return IconDic.self.Get("planet" ,name  );
	}

	public static SD_Stage GetStage(int ind){
		// Linear scan that returns the first stage with that index in dictionary order, or null
		// when none matches.
		foreach (var item in dic.Values) {
			if (item.index == ind ){
				return item;
			}
		}
		return null;
	}
	public List<SD_Chapter> GetChapters(){
		List<SD_Chapter> ret = new List<SD_Chapter> ();
		foreach (var item in SDBase<SD_Chapter>.dic.Values) {
			if (item.stage == this.name){
				ret.Add (item);
			}
		}
		return ret;
	}

}
