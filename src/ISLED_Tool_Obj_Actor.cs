/*
 * Places the tool's actor at the clicked world point, snapped to the grid unless LeftControl is
 * held; TOOL_Actor_Select is the generic selection tool over actor objects.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TOOL_Actor : ISLED_Tool
{
	public Actor actor;
	public override void OnClick()
	{
		base.OnClick();

		var point_mp = (Vector3)MouseWP();
		if (!Input.GetKey(KeyCode.LeftControl))
		{
			var point_grid = point_mp;
			// Even sizes snap to half coordinates and odd sizes to whole ones so the footprint
			// lines up with cells; e.g. size 2 at x = 3.2 gives RoundToInt(2.7) + 0.5 = 3.5.
			if (actor.size_x % 2 == 0)
			{
				point_grid.x = Mathf.RoundToInt(point_mp.x - 0.5f) + 0.5f;
			}
			else
			{
				point_grid.x = Mathf.RoundToInt(point_mp.x);
			}

			if (actor.size_y % 2 == 0)
			{
				point_grid.y = Mathf.RoundToInt(point_mp.y - 0.5f) + 0.5f;
			}
			else
			{
				point_grid.y = Mathf.RoundToInt(point_mp.y );
			}
			point_mp = point_grid;
		}

		MapEd.self.PlaceActor(actor, point_mp);
	}

	public override void SelectSource()
	{
		base.SelectSource();
	}
}

public class TOOL_Actor_Select : TOOL_ObjSelect<ISLED_Obj_Actor>
{
	
}
