/*
 * Builds a navigation surface from one tile object per map tile under a NavMeshSurface.
 * BuildNavMeshTiles replaces all tiles and does a full bake. AddSquareTile, AddShapeTile and
 * SetArea change tiles and set dirty. The next Update then updates the existing nav mesh data,
 * refreshes the map's reachability and clears the flag.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;

public class NavMeshTool : MonoBehaviour
{
    public GameObject tp_tile;
    public NavMeshSurface surface;
    public bool dirty;
    /// <summary>
    /// Tile objects keyed by map grid position, with at most one per position.
    /// </summary>
    private Dictionary<Inctor2, GameObject> dic_tile = new Dictionary<Inctor2, GameObject>();
    
    /// <summary>
    /// Old tiles are destroyed before the map is rebuilt; only GROUND tiles get a walkable tile.
    /// </summary>
    public void BuildNavMeshTiles()
    {
        foreach (var old in dic_tile.Values)
        {
            old.SetActive(false);
            Destroy(old);
        }
        dic_tile.Clear();
        foreach (var t in STG.self.map_manager.dic_tiles.Values)
        {
            if (t.terrain_eva == MapDesignTileEva.GROUND)
            {
                this.AddSquareTile(t, 1);
            }
        }
        Bake();
    }

    public void AddSquareTile(StgTile tile, float size)
    {
        // The true argument keeps the template's world transform when it is parented under the
        // surface.
        var go = Instantiate(tp_tile, surface.transform, true);
        go.SetActive(true);
        go.transform.position = STG.toWP(tile.pos);
        go.transform.localScale *= size;
        // Dictionary.Add throws if a tile already exists at this position.
        this.dic_tile.Add(tile.pos, go);
        this.dirty = true;
    }
    
    public void AddShapeTile(GameObject shape)
    {
        shape.transform.SetParent(surface.transform);
        this.dirty = true;
    }
    
    /// <summary>
    /// Creates the tile if the position has none, then makes it override its nav area with the
    /// given area index.
    /// </summary>
    public void SetArea(Inctor2 pos, int area)
    {
        if (!this.dic_tile.TryGetValue(pos, out var go))
        {
            go = Instantiate(tp_tile, surface.transform, true);
            go.SetActive(true);
            go.transform.position = STG.toWP(pos);
            this.dic_tile.Add(pos, go);
        }
        
        var comp = go.GetComponent<NavMeshModifier>();
        if (comp == null)
        {
            comp = go.AddComponent<NavMeshModifier>();
        }
        comp.overrideArea = true;
        comp.area = area;
        
        dirty = true;
    }
    
    [ContextMenu("BAKE")]
    public void Bake()
    {
        Debug.Log("BAKE!");
        surface.BuildNavMesh();
    }

    public void Update()
    {
        // Only rebuild NavMesh when dirty, not every frame
        if (dirty)
        {
            // Updates the existing nav mesh data in place, unlike the full BuildNavMesh in Bake;
            // reachability is refreshed after the update so it reads the new mesh.
            surface.UpdateNavMesh(surface.navMeshData);
            STG.self.map_manager.RefreashReachable();
            dirty = false;
            Debug.Log("NAVMESH UPDATE!");
        }
    }
}
