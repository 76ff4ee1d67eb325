/*
 * Parses skill rows and turns a row into a runtime skill object. The main object's name, prefixed
 * with "SK_", is resolved to a class by reflection and instantiated. Resolved types sit in a
 * static dictionary shared by all skills, so each name is looked up only once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SD_Skill : SDBase<SD_Skill>
{
    public string note;
    public ParsableObject main;
    public string weapon;
    
    public string mark_path;
    public float mark_size;
    public string display_veffect;
    public string display_sp  ;

    #region TYPE_FIX
    public static Dictionary<string, Type> dic_type = new Dictionary<string, Type>();
    #endregion

    public override void ParseLine(string[] line)
    {
        int ind = 0;
        Fill(line[ind++], out name);
        Fill(line[ind++], out note);
        Fill(line[ind++], out main);
        Fill(line[ind++], out weapon);
        Fill(line[ind++], out mark_path);
        Fill(line[ind++], out mark_size);
        Fill(line[ind++], out display_veffect);
        Fill(line[ind++], out display_sp);

        AddItemToDictionary(this);
    }

    public Skill GetSkillObject()
    {
        if (main == null || main.name == "")
        {
            Debug.LogError("Trying to GetSkillObject with empty name");
            return null;
        }
        // For example, a main name "Dash" resolves the class SK_Dash.
        string type_str = "SK_" + main.name;
        Type ret;
        // Type.GetType with a bare name searches only the calling assembly and the core library. A
        // failed lookup is cached as null, so every later call for that name fails in
        // CreateInstance, is logged and returns null.
        if (!dic_type.ContainsKey(type_str))
        {
            var t = Type.GetType(type_str);
            dic_type.Add(type_str, t);
        }
        
        ret = dic_type[type_str];
        try{
        Skill sk = (Skill) Activator.CreateInstance(ret);
        if (sk != null)
            return sk;
        }catch(Exception){
            
            Debug.LogError("CAN NOT FIND Skill CLASS FROM " + type_str);
        }
        
        Debug.LogError("CAN NOT FIND Skill CLASS FROM " + type_str);
        return null;
    }
}
