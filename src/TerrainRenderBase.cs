/*
 * Serves as the base for terrain renderers. Every hook is an empty virtual, so a subclass
 * overrides only the hooks it needs and calls to the rest do nothing. The hooks cover two tile
 * models, runtime StgTile and design-time MapDesignTile, with Render_SGT and Render_MDT as the
 * matching draw entries.
 */
using System.Collections.Generic;
using CreativeSpore.SuperTilemapEditor;
using UnityEngine;

public class TerrainRenderBase : MonoBehaviour
{
    public MapFlipStrategy map_flip;
    public string empty_tile_name;
    public virtual void Init()
    {
    }

    public virtual void Clear()
    {
    }

    public virtual void LinkData(Dictionary<Inctor2, StgTile> dic)
    {

    }

    public virtual void LinkData(Dictionary<Inctor2, MapDesignTile> dic)
    {

    }

    public virtual void SetData(List<StgTile> tiles)
    {

    }

    public virtual void SetData(List<MapDesignTile> tiles)
    {

    }

    public virtual void SetData(Dictionary<Inctor2, MapDesignTile> dic)
    {

    }

    public virtual void Render_SGT()
    {

    }

    public virtual void Render_MDT()
    {

    }
}
