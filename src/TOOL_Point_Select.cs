/*
 * Point selection tool with keyboard linking. L and K act on every selected point that has a
 * mapdesign_point, C removes links, and holding L while picking a point links it to the points
 * already selected. The selection itself comes from TOOL_ObjSelect.
 */
using System.Linq;
using UnityEngine;

public class TOOL_Point_Select : TOOL_ObjSelect<ISLED_Obj_Point>
{

    protected override void OnBeforeSelected(ISLED_Obj_Point obj, bool add = false)
    {
        base.OnBeforeSelected(obj, add);
        // Only objects not yet in selected_obj are linked, so clicking an already selected point
        // again doesn't link it a second time. With L held, the picked point is linked to each
        // selected point that has a design point.
        if (!MapEd.self.selected_obj.Contains(obj))
        {
            if (Input.GetKey(KeyCode.L))
            {
                if (obj.mapdesign_point != null)
                {
                    foreach (var v in MapEd.self.selected_obj.OfType<ISLED_Obj_Point>())
                    {
                        if (v.mapdesign_point != null)
                        {
                            MapEd.self.LinkPoint(obj.mapdesign_point, v.mapdesign_point, true);
                        }
                    }
                }
            }
        }
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        // L links a new point to each selected point through LinkNewPointToSelect, and K below
        // removes every link of each selected point.
        if (Input.GetKeyDown(KeyCode.L))
        {
            if (MapEd.self.selected_obj != null)
            {
                foreach(var v in MapEd.self.selected_obj.OfType<ISLED_Obj_Point>())
                {
                    if (v.mapdesign_point != null)
                    {
                        MapEd.self.LinkNewPointToSelect(v.mapdesign_point);
                    }
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.K))
        {
            if (MapEd.self.selected_obj != null)
            {
                foreach (var v in MapEd.self.selected_obj.OfType<ISLED_Obj_Point>())
                {
                    if (v.mapdesign_point != null)
                    {
                        MapEd.self.RemoveNodeLinkAll(v);
                    }
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            // With one object selected, C clears all of its links after casting it to
            // ISLED_Obj_Point; with several selected, it hands off to RemoveNodeLinkSelected
            // instead.
            if (MapEd.self.selected_obj.Count == 1)
            {
                MapEd.self.RemoveNodeLinkAll(MapEd.self.selected_obj[0] as ISLED_Obj_Point);
            }
            else if (MapEd.self.selected_obj.Count > 1)
            {
                MapEd.self.RemoveNodeLinkSelected();
            }
        }
    }

}
