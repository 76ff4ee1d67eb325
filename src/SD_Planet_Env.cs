/*
 * Parses planet environment rows and picks a random environment for a given stage.
 */
using UnityEngine;
public class SD_Planet_Env : SDBase<SD_Planet_Env>
{
	public string des;
	public string stage;

	public string ground;
	public string road;
	public string moutain;
	public string deep;
	

	public override void ParseLine (string[] line){
		base.ParseLine (line);
		int ind = 0;
		Fill(line[ind++], out name);
		Fill (line [ind++], out des);
		Fill (line [ind++], out stage);
	
		Fill (line [ind++], out ground);
		Fill (line [ind++], out road);
		Fill (line [ind++], out moutain);
		Fill (line [ind++], out deep);
		
		AddItemToDictionary (this);
	}

	/// <summary>
	/// Each environment whose stage equals the argument, or every environment when the argument is
	/// "ALL_RANDOM", is added with weight 1, so all candidates are equally likely.
	/// </summary>
	public static SD_Planet_Env GetRandomENV(string planet){
		WeightedList<SD_Planet_Env> wl = new WeightedList<SD_Planet_Env> ();
		foreach (SD_Planet_Env ev in dic.Values) {
			if (ev.stage == planet || planet == "ALL_RANDOM") {
				wl.Add (ev, 1);
			}
		}
		return wl.Get ();
	}
}
