/*
 * Turns a disc of grid cells around tar_pos into ground tiles of a named texture. It then redraws
 * the simple map, re-renders the terrain over the changed area and rebakes the navmesh. The disc
 * offsets are built on first use and cached in a static list shared by all instances. Elapsed time
 * is logged after each stage.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;

public class WeaponActionLAND:WeaponAction
{
    string tile_name;
    static List<Inctor2> land_shape;
    /// <summary>
    /// Collects offsets with both coordinates in [-rad, rad) and i²+j² &lt; rad². For rad 4 the -4
    /// rows and columns never pass, since 16 is not below 16, so offsets span -3..3. For example,
    /// (3,2) passes with 13 &lt; 16 and (3,3) fails with 18.
    /// </summary>
    List<Inctor2> GenShape(int rad)
    {
        List<Inctor2> res = new List<Inctor2>();

        for (int i = -rad; i < rad; i++)
        {
            for (int j = -rad; j < rad; j++)
            {
                if ((i * i + j * j) < (rad * rad))
                {
                    Inctor2 block = new Inctor2(i, j);
                    res.Add(block);
                }
            }
        }
        return res;
    }

    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        tile_name = parseObj.GetAsString("tile","");
    }

    public override void Call()
    {
        base.Call();
        Inctor2 target_grid = STG.toGrid(tar_pos);
        if (land_shape == null)
        {
            land_shape = GenShape(4);
        }
        Stopwatch sw = new Stopwatch();
        sw.Start();
        // Limits the terrain re-render to a 6 by 6 box around the target cell's world position,
        // with a tall z extent.
        Bounds bounds = new Bounds(STG.toWP(target_grid),new Vector3(6f, 6f, 200));
        foreach (var grid in land_shape)
        {
            AddLand(tile_name, target_grid + grid, MapDesignTileEva.GROUND);
        }
        UnityEngine.Debug.Log("WeaponActionLAND" + sw.ElapsedMilliseconds);
        // Every tile is already in both tile tables before the renders and the navmesh bake run.
        STG.self.map_render_simple.Render_SGT();
        UnityEngine.Debug.Log("WeaponActionLAND" + sw.ElapsedMilliseconds);
        (STG.self.map_render_spm as TerrainRender_NEW).Render(GlobalTerrain.dic_tex[tile_name], new Bounds[] { bounds });
        UnityEngine.Debug.Log("WeaponActionLAND" + sw.ElapsedMilliseconds);
        STG.self.navmesh.Bake();
        UnityEngine.Debug.Log("WeaponActionLAND" + sw.ElapsedMilliseconds);
    }

    /// <summary>
    /// Builds a fresh ground tile with no tile effect for both the map manager and the terrain
    /// renderer at pos. It replaces any entry already at that cell and stores the texture name in
    /// the renderer tile's data.
    /// </summary>
    public static void AddLand(string tex_name,Inctor2 pos, MapDesignTileEva eva=MapDesignTileEva.GROUND)
    {
        StgTile stg_new_tile = new StgTile();
        stg_new_tile.terrain_eva = MapDesignTileEva.GROUND;
        stg_new_tile.pos = pos;
        stg_new_tile.effect = TILE_EFFECT.NONE;
        stg_new_tile.unlocked_by_unit = true;
        if (!STG.self.map_manager.dic_tiles.ContainsKey(stg_new_tile.pos))
        {
            UnityEngine.Debug.Log("Create Land");
            STG.self.map_manager.dic_tiles.Add(stg_new_tile.pos, stg_new_tile);
        }
        else
        {
            STG.self.map_manager.dic_tiles[stg_new_tile.pos] = stg_new_tile;
        }
        // Only registers the tile with the navmesh; Call bakes once after all tiles are added.
        STG.self.navmesh.AddSquareTile(stg_new_tile,1);

        MapDesignTile new_tile = new MapDesignTile();
        new_tile.eva = MapDesignTileEva.GROUND;
        new_tile.pos = pos;
        new_tile.effect = TILE_EFFECT.NONE;
        new_tile.data.Add(tex_name,0);
        TerrainRender_NEW renderer = STG.self.map_render_spm as TerrainRender_NEW;
        if (!renderer.dic_tiles.ContainsKey(pos))
        {
            renderer.dic_tiles.Add(pos, new_tile);
        }
        else
        {
            renderer.dic_tiles[pos] = new_tile;
        }
    }
}
