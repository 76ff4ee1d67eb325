/*
 * Parses weapon rows, including four stage-numbered action lists, and fires attacks. Every Trigger
 * and TriggerAt overload plays the attack sound, then builds a fresh WeaponAction for each
 * actions0 entry through ParseAction, sets attacker, target, positions and base damage, and calls
 * it. Later stages run through Next, which picks actions1 to actions3 from the calling action's
 * act_cell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class SD_Weapon : SDBase<SD_Weapon>
{
	public ParsableObject po_ai;
	public float attack_range;
	public float sense_range;
	public ParsableObject po_reloader;
	public float reload;
	string note;
	public ParsableObject po_main;
	public string sfx_atk;
	public Fraction target;
	public string target_prefrence;
	public float dam;

    /// <summary>
    /// Stage lists: actions0 entries start an attack, and an action at stage n leads to the list
    /// for stage n+1 through Next.
    /// </summary>
    public List<ParsableObject> actions0 = new List<ParsableObject>();
    public List<ParsableObject> actions1 = new List<ParsableObject>();
    public List<ParsableObject> actions2 = new List<ParsableObject>();
    public List<ParsableObject> actions3 = new List<ParsableObject>();

	public override void ParseLine(string[] line)
	{
		
        int ind = 0;
		Fill(line[ind++],out name);
		Fill(line[ind++],out po_ai);
		Fill(line[ind++],out attack_range);
		Fill(line[ind++],out sense_range);
		Fill(line[ind++],out po_reloader);
		
		Fill(line[ind++],out reload);
		Fill(line[ind++] , out note);
		Fill(line[ind++],out po_main);
		Fill(line[ind++],out sfx_atk);
		Fill(line[ind++],out target);

		Fill(line[ind++],out target_prefrence);
		Fill(line[ind++],out dam);

		ParseActions(line[ind++],actions0 );
		ParseActions(line[ind++], actions1);
        ParseActions(line[ind++], actions2);
		ParseActions(line[ind++], actions3);

		// Empty object columns become empty objects, so po_main, po_ai and po_reloader are never
		// null after parsing.
		if (po_main == null){
			po_main = new ParsableObject();
		}
		if (po_ai == null){
			po_ai = new ParsableObject();
		}
		if (po_reloader == null){
			po_reloader = new ParsableObject();
		}

		AddItemToDictionary(this);
	}
	
	/// <summary>
	/// Fraction overload used for the target column; ConstData.ParseFraction does the parsing.
	/// </summary>
	protected void Fill(string str_field, out Fraction field)
	{
		
		field = ConstData.ParseFraction(str_field);
	}

	/// <summary>
	/// Splits a column on ';' and parses each non-empty piece that does not start with '/' into one
	/// entry, so "Shoot;/Blast;" adds only Shoot.
	/// </summary>
	void ParseActions(string lstr  , List<ParsableObject>  list){
		string[] l = lstr.Split(';');
		for (int i = 0; i < l.Length; i++) {
			if (l[i].Length> 0 && l[i] != "" && l[i][0] != '/') {
				ParsableObject po = new ParsableObject();
				po.Parse (l[i]);
				list.Add (po);
			}
		}
	}
	
	public WeaponAction ParseAction(ParsableObject parseObj){

        WeaponAction ret = new WeaponAction();

        // The class is found by name, so "Beam" resolves WeaponActionBeam. An unknown name is
        // logged and a plain WeaponAction is used instead.
        Type type = Type.GetType("WeaponAction" + parseObj.name);
        ret = null;

        if (type != null)
        {
            ret = (WeaponAction)Activator.CreateInstance(type);
        }
        else
        {
			Debug.Log("SD_WEAPON parse action fail with NAME=" + parseObj.name);
			ret = new WeaponAction();
        }

        // The action gets this weapon and parses its own parameters from the entry, so every
        // trigger builds new action objects.
        ret.sd = this;
        ret.Parse(parseObj);

        // Actions with use_update set are also registered with STG.self.actions.
        if (ret.use_update)
        {
            STG.self.actions.Add(ret);
        }
        return ret;
    }

	public WeaponAction GetFirstAction(){
		// Requires a non-empty actions0; the action is parsed but not called.
		var action = ParseAction(actions0[0]);
		action.act_cell = 0;
		return action;
	}
	public void Trigger(STG_Unit attacker  , STG_Unit target ,  Vector3 from  , Transform guntf =null){
		if (sfx_atk!=""){
			SFX.self.PlayAt(sfx_atk, from);
		}
		foreach (var item in actions0) {
			var action  = ParseAction(item);
			action.act_cell = 0;
			action.attacker = attacker;

			// Weapon data comes from the attacker's unit AI only when an attacker is given.
			// Without a target, the target position stays at the origin.
			if (attacker != null)
					action.wp_data = attacker.unit_ai.wp_data;
				

			action.target = target;
			action.from_pos = from;
			action.tar_pos = from;
			if (target != null){
				action.tar_pos = target.transform.position;
			}
			// Damage rule shared by the overloads: the row's dam is used unless weapon data is
			// present, in which case its damage value replaces it.
			action.base_damage = dam;
			if (action.wp_data != null)
				action.base_damage = action.wp_data.damage.value;
			action.gun_tf = guntf;
			action.Call();
		}
	}

	public void TriggerAt(WeaponData wp_data  ,  Vector3 wpos ,float percent=1,Transform guntf =null){
		if (sfx_atk!=""){
			SFX.self.PlayAt(sfx_atk, wpos);
		}
		foreach (var item in actions0) {
			var action  = ParseAction(item);
			action.act_cell = 0;

				action.wp_data = wp_data;

			action.tar_pos = wpos;
			action.from_pos = wpos;
			action.base_damage = dam;
			if (action.wp_data != null)
				action.base_damage = action.wp_data.damage.value;
			// The percent scales the damage after that choice: dam 10 with weapon damage 25 and
			// percent 0.5 gives 12.5.
			action.base_damage *= percent;
			action.gun_tf = guntf;
			action.Call();
		}
	}

	public void TriggerAt(WeaponData wp_data  ,  Vector3 wpos ,Vector3 from,Transform guntf =null){
		if (sfx_atk!=""){
			SFX.self.PlayAt(sfx_atk, wpos);
		}
		foreach (var item in actions0) {
			var action  = ParseAction(item);
			action.act_cell = 0;
				action.wp_data = wp_data;

			action.tar_pos = wpos;
			action.from_pos = from;
			action.base_damage = dam;
			if (action.wp_data != null)
				action.base_damage = action.wp_data.damage.value;
			action.gun_tf = guntf;
			action.Call();
		}
	}
		////********target base action


	public void TriggerAt(WeaponData wp_data ,  STG_Unit target,  Vector3 from,Transform guntf =null){
		if (sfx_atk!=""){
			SFX.self.PlayAt(sfx_atk, from);
		}
		foreach (var item in actions0) {
			var action  = ParseAction(item);
			action.act_cell = 0;
			
			action.attacker = null;

			action.wp_data = wp_data;
				

			action.target = target;
			// The target must be non-null, because its body centre becomes the target position.
			action.tar_pos = target.GetBodyCenter();
			action.from_pos = from;
			action.base_damage = dam;
			if (action.wp_data != null)
				action.base_damage = action.wp_data.damage.value;
			action.gun_tf = guntf;
			action.Call();
		}
	}

	public void TriggerAt ( STG_Unit attacker  ,  Vector3 wpos ,Vector3? from = null,Transform guntf =null){
		if (sfx_atk!=""){
			SFX.self.PlayAt(sfx_atk, wpos);
		}
		foreach (var item in actions0) {
			var action  = ParseAction(item);
			action.act_cell = 0;

			action.attacker = attacker;
			// Requires a non-null attacker. An omitted origin defaults to the world position.
			action.wp_data = attacker.unit_ai.wp_data;
			

			action.tar_pos = wpos;
			action.from_pos = from ?? wpos;
			action.base_damage = dam;
			if (action.wp_data != null)
				action.base_damage = action.wp_data.damage.value;
			action.gun_tf = guntf;
			action.Call();
		}
	}

	//AGAINST SPECIFIC WP
	public void TriggerAt(STG_Unit target,Vector3 from  ,STG_Unit attacker,Transform guntf =null)//target base
	{
		if (target == null)
			return;
		if (sfx_atk!=""){
			SFX.self.PlayAt(sfx_atk, from);
		}
		foreach (var item in actions0) {
			var action  = ParseAction(item);
			action.act_cell = 0;
			
			action.attacker = attacker;
			// Weapon data is cleared, so damage in this overload is always the row's dam.
			action.wp_data = null;

			action.target = target;
			action.tar_pos = target.GetBodyCenter();
			action.from_pos = from;
			action.base_damage = dam;
			if (action.wp_data != null)
				action.base_damage = action.wp_data.damage.value;
			action.gun_tf = guntf;
			action.Call();
		}
	}
	
	public void TriggerAt ( WeaponData wp_data ,  STG_Unit target ,  float percent =1 ,Transform guntf =null){
		if (sfx_atk!=""){
			// The sound and the origin both use the target's position, and the target position
			// field is not set here. The target must be non-null.
			SFX.self.PlayAt(sfx_atk, target.transform.position);
		}
		foreach (var item in actions0) {
			var action  = ParseAction(item);
			action.act_cell = 0;
			
			action.attacker = null;
			action.wp_data = wp_data;
			
			action.target = target;
			action.from_pos = target.transform.position;
			action.base_damage = dam;
			if (action.wp_data != null)
				action.base_damage = action.wp_data.damage.value;
			action.base_damage *= percent;
			action.gun_tf = guntf;
			action.Call();
		}
	}

	
	public void Next(WeaponAction action , STG_Unit attacker , STG_Unit target , Vector3 from_pos , Vector3 tar_pos  , float basic_dam){
		List<ParsableObject> ret = null;
		// act_cell 0 selects actions1, 1 selects actions2, 2 selects actions3, and any higher
		// value ends the chain.
		int next_cell = action.act_cell + 1;
		switch (next_cell) {
		case 1:
			ret = actions1;
			break;
		case 2:
			ret = actions2;
			break;
		case 3:
			ret = actions3;
			break;
		default:
			ret = null;
			break;
			
		}
		if (ret == null){
			return ;
		}
		foreach (var item in ret) {
			var act  = ParseAction(item);
			act.act_cell = next_cell;
		
			act.wp_data = action.wp_data;
			act.attacker = attacker;
			act.target = target;
			act.from_pos = from_pos ;
			act.tar_pos = tar_pos ;
			// Damage is passed through unchanged, and weapon data is copied from the calling
			// action rather than recomputed.
			act.base_damage = basic_dam;
			act.Call();
		}
	}

	//GETS

	public Type GetWPType()
	{
		// Uses the AI object's name directly as the class name; a failed lookup is logged and
		// returns null.
		string str =  po_ai.name ;
		Type type = Type.GetType(str);
		if (type == null) {
			Debug.LogError("cant find type: " + str);
		}
		return type;
	}

	public Type GetLoaderType(){
		// Reloader classes carry a "Reloader_" prefix, so the name "Clip" resolves Reloader_Clip.
		string variable = "Reloader_" + po_reloader.name;
		Type type = Type.GetType(variable);
		if (type == null) {
			Debug.LogError("cant find type: " + variable);
		}
		return  type;
	}
}
