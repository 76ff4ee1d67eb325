/*
 * Defines unit categories and parses unit rows into entries, filling zero values with defaults and
 * deriving a movement type after the columns are read. Optional monster data supplies a spawn
 * value, weight and limits. At runtime, AddClassComponent attaches the behaviour class named by
 * the main object to a GameObject, falling back to STG_Unit. Resolved types are cached in a static
 * dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public enum UNIT_TYPE{
	TROOP,
	BD,
	ALL,
	GUARD,
	NONE
}


public enum UNIT_RACE{
	NONE,
	HUMAN,
	SEED,
	MACHINE,
	BEETLE,
	PLAYER,
	STONE,
	BUG,
	MAC
}


public enum MOVE_TYPE{
	WALKER,
	BD,
	FLOAT,
	TRAIN,
	DRONE_WALKER,
	SURROUND,
	SURROUND_NODE,
	DRONE_FLOAT,
	DRONE_SURROUND
}

public class SD_UNIT : SDBase<SD_UNIT>
{
	#region TYPE_FIX
	public  static Dictionary<string, Type> dic_type = new Dictionary<string, Type>();
	#endregion

	public string display_name;
	public string des;

	public UNIT_TYPE unit_type;
	public UNIT_RACE unit_race;
	
	public ParsableObject po_monster;
	
	
	
	public string weapon;
	public ParsableObject main;
	public int hp;
	public int shd;
	public float def;
	public int eng;
	public float row;
	public float mov_speed;
	public float bd_train_time;
	public string model;
	public float model_scale;
	public float size;
	public int bd_size;
	public bool gen_corpse;
	public string[] effects;

	public float monster_value;
	bool def_only;
	public float monster_weight;
	public string debug_type;

	public float num_limit;

	public bool for_def;


	public MOVE_TYPE move_type = MOVE_TYPE.WALKER;
	public bool no_collider = false;

	public override void ParseLine(string[] line)
	{
		int ind = 0;
		Fill(line[ind++], out name);
		Fill(line[ind++], out display_name);
		Fill(line[ind++], out des);
		Fill(line[ind++], out unit_type);
		Fill(line[ind++], out unit_race);
		Fill(line[ind++], out po_monster);
		Fill(line[ind++], out weapon);
		Fill(line[ind++], out main);
		Fill(line[ind++], out hp);
		Fill(line[ind++], out shd);
		Fill(line[ind++], out def);
		Fill(line[ind++], out eng);
		Fill(line[ind++], out row);
		Fill(line[ind++], out mov_speed);
		Fill(line[ind++], out bd_train_time);
		Fill(line[ind++], out model);
		Fill(line[ind++], out model_scale);
		Fill(line[ind++], out size);
		Fill(line[ind++], out bd_size);
		Fill(line[ind++], out gen_corpse);
		Fill(line[ind++], out effects);
		Fill(line[ind++], out debug_type);

		// Zero counts as unset. Size becomes 0.2, model_scale becomes 1, and bd_size becomes 1 for
		// any non-troop unit, while troops keep a bd_size of 0.
		if (size == 0) {
			size = 0.2f;
		}
		if (bd_size == 0 && unit_type != UNIT_TYPE.TROOP) {
			bd_size = 1;
		}
		if (model_scale == 0) {
			model_scale = 1;
		}
		if (main ==  null){
			main = new ParsableObject ();
		}
		//fix para

		if (unit_type == UNIT_TYPE.TROOP) {
			move_type = MOVE_TYPE.WALKER;
		} else {
			if (mov_speed <= 0){
				move_type = MOVE_TYPE.BD;
			}
			else{
				move_type = MOVE_TYPE.WALKER;
			}
		}
		// Troops walk. Other units walk only with positive speed and otherwise get BD. A
		// recognised move_type key in main then overrides this: a BD unit with speed 0 and
		// move_type "float" ends as FLOAT, while an unknown or missing key keeps the speed-based
		// value.
		if (main != null) {
			switch (main.GetAsString ("move_type", "")) {
				case "float":
					move_type = MOVE_TYPE.FLOAT;
					break;
				case "drone":
					move_type = MOVE_TYPE.DRONE_WALKER;
					break;

				case "drone_float":
					move_type = MOVE_TYPE.DRONE_FLOAT;
					break;
				case "drone_surround":
					move_type = MOVE_TYPE.DRONE_SURROUND;
					break;
				case "surround":
					move_type = MOVE_TYPE.SURROUND;
					break;
					
				case "node":
					move_type = MOVE_TYPE.SURROUND_NODE;
					break;
				case "train":
					move_type = MOVE_TYPE.TRAIN;
					break;
			}
		}
		no_collider = main.GetAsBool ("no_collider", false);

		// Monster fields are set only when the monster column parsed to an object. Otherwise they
		// keep their defaults, and for_def stays false even for BD units.
		if (po_monster != null) {
			monster_value = po_monster.ObjValueAsFloat ();
			def_only = po_monster.GetAsBool ("def_only", false);
			monster_weight = po_monster.GetAsFloat ("weight", 1);
			num_limit = po_monster.GetAsFloat ("num_limit", 0);
			for_def = unit_type == UNIT_TYPE.BD || def_only;
		}
		AddItemToDictionary(this);
	}

	public STG_Unit AddClassComponent(GameObject go){

	
		string com_str = "";
		

		// An empty, null or "P" name selects the plain STG_Unit class.
		if (main != null && main.name != null && main.name != "" && main.name != "P") { //PU,KU
			com_str = main.name;
		} 
		Type ret = null;
		if (com_str != "") {
			// A failed lookup is cached as null and falls back to STG_Unit, with a warning on
			// every call.
			if (!dic_type.ContainsKey(com_str)){
				var t = Type.GetType(com_str);
				dic_type.Add(com_str, t);
			}
				
			ret = dic_type[com_str];
			if (ret == null){
				Debug.LogWarning("CAN NOT FIND STG_Unit CLASS Type FROM " + com_str);
				ret = typeof(STG_Unit);
			}
				
		} else {
			ret = typeof(STG_Unit);
		}
		var u = go.AddComponent(ret) as STG_Unit;
		// The as cast yields null when the added component is not an STG_Unit; the caller then
		// receives null.
		if (u == null) {
			Debug.LogError("CAN NOT FIND STG_Unit CLASS FROM " + com_str);
				
			return null;
		}
		return u;
	}

	public  Sprite GetMonsterIcon(){
		// A missing icon is logged, but Get is still called and its result returned.
		if (!IconDic.self.Has("monster", name))
			Debug.LogError("no monster icon for " + name);
		return IconDic.self.Get("monster", name);
	}
}
