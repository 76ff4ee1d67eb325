/*
 * Draws terrain into a SuperTilemapEditor tilemap from linked dictionaries, with design tiles
 * going through Render_MDT and runtime tiles through Render_SGT. GROUND and WALL map to fixed tile
 * ids, and HOLLOW or any other value erases the cell.
 */
using System.Collections.Generic;
using CreativeSpore.SuperTilemapEditor;
using UnityEngine;

public class TerrainRender_Simple : TerrainRenderBase
{
    public Dictionary<Inctor2, StgTile> dic_tiles;
    public Dictionary<Inctor2, MapDesignTile> dic_tiles_mapdesign;

    public STETilemap map_land;
    /// <summary>
    /// Keeps the caller's dictionary by reference, so later edits to it show up on the next render.
    /// </summary>
    public override void LinkData(Dictionary<Inctor2, StgTile> dic)
    {
        this.dic_tiles = dic;
    }

    public override void LinkData(Dictionary<Inctor2, MapDesignTile> dic)
    {
        dic_tiles_mapdesign = dic;
    }


    /// <summary>
    /// Needs the MapDesignTile LinkData to have run first. Clears the map, places each tile at its
    /// position flipped by map_flip, and rebuilds the mesh once after the batch.
    /// </summary>
    public override void Render_MDT()
    {
        base.Render_MDT();
        map_land.ClearMap(false);
        foreach (var item in dic_tiles_mapdesign.Values)
        {
            int tile_id = -1;
            switch (item.eva)
            {
                case MapDesignTileEva.GROUND:
                    tile_id = 0;
                    break;
                case MapDesignTileEva.WALL:
                    tile_id = 18;
                    break;
                case MapDesignTileEva.HOLLOW:
                    break;
            }

            var pos = LevelData.GetFlipS(this.map_flip, item.pos);
            if (tile_id == -1)
            {
                map_land.Erase(pos.x, pos.y);
            }
            else
            {
                map_land.SetTile(pos.x, pos.y, tile_id, 0, eTileFlags.None);
            }
        }
        map_land.UpdateMesh();
    }

    /// <summary>
    /// Unlike Render_MDT, this neither clears the map nor flips positions, so cells absent from
    /// dic_tiles keep whatever was drawn there before.
    /// </summary>
    public override void Render_SGT()
    {
        foreach (var item in dic_tiles.Values)
        {
            int tile_id = -1;
            switch (item.terrain_eva)
            {
                case MapDesignTileEva.GROUND:
                    tile_id = 0;
                    break;
                case MapDesignTileEva.WALL:
                    tile_id = 18;
                    break;
                case MapDesignTileEva.HOLLOW:
                    break;
            }

            if (tile_id == -1)
            {
                map_land.Erase(item.pos.x, item.pos.y);
            }
            else
            {
                map_land.SetTile(item.pos.x, item.pos.y, tile_id, 0, eTileFlags.None);
            }
        }
        map_land.UpdateMesh();
    }
}
