/*
 * Redraws the minimap for one level. The terrain renderer gets the level's flip flag and tiles
 * before it draws, and the camera is sized to the map. Icons from the previous render are
 * destroyed, and each node's new mini icon is tracked so the next render can remove it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CP_MINIMAP_RENDER : MonoBehaviour
{
    public TerrainRender_Simple terrain_render_simple;
    public Camera minimap_cam;
    
    List<GameObject> list_icon = new List<GameObject>();
    List<LineRenderer> lines = new List<LineRenderer>();

    public void RenderMinimap(LevelData level)
    {
        terrain_render_simple.map_flip = level.map_flip;
        terrain_render_simple.LinkData(level.map_design.tiles);
        terrain_render_simple.Render_MDT();

        float w = level.map_design.cam_size_x / 2;
        float h = level.map_design.cam_size_y / 2;
        // Uses the larger half-extent, e.g. a camera size of 20 by 12 gives max(10, 6) = 10.
        minimap_cam.orthographicSize = Mathf.Max(w, h);

        foreach (GameObject obj in list_icon)        
            Destroy(obj);
        list_icon.Clear();

        if (level.nodes != null)
        {
            foreach (MapNode mpn in level.nodes)
            {
                mpn.CreateIcon(false);
                list_icon.Add(mpn.icon_mini.gameObject);
            }
        }

        // Walks backwards so RemoveAt does not shift entries that are still to be visited.
        for (int i = lines.Count - 1; i >= 0; i--)
        {
            Destroy(lines[i]);
            lines.RemoveAt(i);
        }
    }
}
