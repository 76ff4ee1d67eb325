/*
 * Builds the static name-to-option table of terrain options from the terrain resource list once.
 * It then lets each option in the table resolve its retarget against the full table.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalTerrain : SingletonCMN<GlobalTerrain>
{
    public static Dictionary<string, TerrainOptionBase> dic_tex = new Dictionary<string, TerrainOptionBase>();
    static bool inited = false;


    public static void InitTextList()
    {
        // The flag is set before loading, so every later call returns at once, even if the first
        // call stopped partway.
        if (inited) return;
        inited = true;
        foreach (object obj in ResourceObjList.GetList("ResListTerrain").dic.Values)
        {
            TerrainOptionBase bds = (TerrainOptionBase)obj;
            string key = bds.name;
            // Keeps enabled options with a non-empty name and leaves cliff options out. For a
            // repeated name the first option stays in the table and each later one is logged and
            // skipped.
            if (bds.tex_enabled && key != "" && !(bds is CliffOption))
            {
                if (dic_tex.ContainsKey(bds.name))
                {
                    Debug.LogFormat("ERROR: {0} and {1} both uses code_name: {2}!", dic_tex[key].name, key, key);
                    continue;
                }
                dic_tex.Add(key, bds);
            }
        }

        // Runs only after all options are added, so a retarget can find a source that appears
        // later in the resource list.
        foreach (TerrainOptionBase bds in dic_tex.Values)
        {
            bds.InitRetarget();
        }
    }
}
