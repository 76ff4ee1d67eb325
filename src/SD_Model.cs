/*
 * Parses model rows into a shared dictionary keyed by name. A row whose name contains '~' does not
 * become a model. Instead it adds its attacking entry to a model that is already registered, so
 * the base row must come before its variant rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class SD_Model : SDBase<SD_Model>{
	public string model_path;
	public string model_path_2;
	public List<Model_Attacking> model_Attackings;
	public float death_ani_time;
	public string death_fx;

	public override void ParseLine(string[] line){
		int ind = 0;
		Fill (line[ind++], out name);
		Fill(line[ind++],out model_path);
		Fill (line[ind++], out model_path_2);
		Model_Attacking ma = new Model_Attacking ();
		ma.not_found_in_model = false;
		Fill (line [ind++], out ma.des);
		Fill (line [ind++], out ma.wp_points);
		Fill (line [ind++], out ma.wpp_random);
		Fill(line[ind++],out ma.seperate_backswing);
		Fill (line [ind++], out ma.charge);
		Fill (line [ind++], out ma.backswing);
		Fill (line [ind++], out ma.trigger_recover);


		// An empty model path falls back to the row name, even on variant rows.
		if (string.IsNullOrEmpty (model_path)) {
			model_path = name;
		}

		// For a name like "tank~2" the prefix "tank" is looked up. Variant rows stop before the
		// death columns and are never added to the dictionary, while Dictionary.Add throws on a
		// duplicate base name.
		int index = name.IndexOf ('~');
		if (index != -1) {
			//from original.
			string original_name = name.Substring (0, index);
			Debug.Log ("find original_name" + original_name);
			if (dic.ContainsKey (original_name)) {
				var sd = dic [original_name];
				sd.model_Attackings.Add (ma);
			} else {
				Debug.LogError (string.Format("SD_Model: Can not find original name {0} for {1}",original_name , name ));
			}
		} else {
			Fill (line [ind++], out death_ani_time);
			Fill (line [ind++], out death_fx);

			model_Attackings = new List<Model_Attacking> ();
			model_Attackings.Add (ma);

			dic.Add (name, this);
		}
	}
	
}
