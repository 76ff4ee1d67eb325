/*
 * A grid cell of the map design: data maps texture names to a flag, and eva caches a
 * classification derived from them. DrawValue edits data for the DRAW, DRAW_INVI and ERASE
 * operations, then recomputes eva. UpdateEvaluation and HasLogic look names up in
 * GlobalTerrain.dic_tex and ignore names that are not there.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapDesignTile
{
    public Inctor2 pos;

    public Dictionary<string, int> data = new Dictionary<string, int>();
    /// <summary> 0 正常 / 1 隐藏 </summary>

    public TILE_EFFECT effect;
    public MapDesignTileEva eva;

    //------------------

    /// <param name="c">小写名</param>
	public void DrawValue(string c, TOOL_Terrain.TerrainToolOp op)
    {
        switch (op)
        {
            case TOOL_Terrain.TerrainToolOp.DRAW:
                // Adds the name if missing, then sets it to 0, so redrawing a hidden entry makes
                // it shown.
                if (!data.ContainsKey(c))
                    data.Add(c, 0);
                data[c] = 0;
                break;
            case TOOL_Terrain.TerrainToolOp.DRAW_INVI:
                if (!data.ContainsKey(c))
                    data.Add(c, 1);
                data[c] = 1;
                break;
            case TOOL_Terrain.TerrainToolOp.ERASE:
                if (data.ContainsKey(c))
                    data.Remove(c);
                break;
        }
        UpdateEvaluation();
    }

    public bool Has(string c)
    {
        return data.ContainsKey(c);
    }

    public bool HasLogic(string logic_name)
    {
        foreach (var item in data.Keys)
        {
            if (GlobalTerrain.dic_tex.ContainsKey(item))
            {
                var option = GlobalTerrain.dic_tex[item];
                if (logic_name == option.GetLogicLayerName())
                {
                    return true;
                }
            }
        }
        return false;

    }


    /// <summary>
    /// WALL wins as soon as one is found. Otherwise any GROUND texture gives GROUND, and with
    /// neither the tile stays HOLLOW. For example, {grass: GROUND, rock: WALL} gives WALL.
    /// </summary>
    public void UpdateEvaluation()
    {
        GlobalTerrain.InitTextList();
        eva = MapDesignTileEva.HOLLOW;
        foreach (var item in data.Keys)
        {
            if (GlobalTerrain.dic_tex.ContainsKey(item))
            {
                var option = GlobalTerrain.dic_tex[item];
                if (option.tex_type == TexType.WALL)
                {
                    eva = MapDesignTileEva.WALL;
                    return;
                }
                else if (option.tex_type == TexType.GROUND)
                {
                    eva = MapDesignTileEva.GROUND;
                }
            }
        }
    }


}
