/*
 * Adds two buttons: one generates the current map design's terrain color mask with MapGen, and the
 * other empties it. Both then push dic_color_terrain and the map size to the terrain renderer with
 * no flipping.
 */
using UnityEngine;
using UnityEngine.UI;


public class TOOL_ColorMask : ISLED_Tool
{
    public override void OnSelect()
    {
        base.OnSelect();
        RefreashBottomBtn();
    }

    void RefreashBottomBtn()
    {
        MapEd.self.ui.AddBottonBtn("生成", () =>
        {
            MapGen mg = new MapGen();
            mg.design = MapEd.self.cur_mapDesign;
            // GenColorMask works on mg.design, so the design must be assigned before this call.
            mg.GenColorMask();
            MapEd.self.terrain_render.SetColorMask(MapEd.self.cur_mapDesign.dic_color_terrain,MapEd.self.cur_mapDesign.map_size_x,MapEd.self.cur_mapDesign.map_size_y, MapFlipStrategy.NONE);
        });
        MapEd.self.ui.AddBottonBtn("清除", () =>
        {
            // The renderer is refreshed with the now empty dictionary so that the view matches the
            // data.
            MapEd.self.cur_mapDesign.dic_color_terrain.Clear();
            MapEd.self.terrain_render.SetColorMask(MapEd.self.cur_mapDesign.dic_color_terrain, MapEd.self.cur_mapDesign.map_size_x, MapEd.self.cur_mapDesign.map_size_y, MapFlipStrategy.NONE);
        });
        
    }

}
