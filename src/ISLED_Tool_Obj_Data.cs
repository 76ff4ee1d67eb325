/*
 * TOOL_DataPoint creates a point of tool_type at the mouse, snapping it to a grid cell through STG
 * only while LeftControl is held, the reverse of the placement tools; the other three classes add
 * nothing to the base tool.
 */
using UnityEngine;

public class TOOL_DataPoint : ISLED_Tool
{
	public MapEdPointType tool_type;

	public override void OnClick()
	{
		base.OnClick();

		var point_mp = (Vector3)MouseWP();
		if (Input.GetKey(KeyCode.LeftControl))
		{
			point_mp = STG.toWP(STG.toGrid((Vector2)point_mp));
		}

		MapEd.self.CreatePoint(tool_type, point_mp);
	}
}

public class TOOL_DataRegion : ISLED_Tool
{
    
}
public class TOOL_DataLabel : ISLED_Tool
{

}


public class TOOL_Data : ISLED_Tool
{

}
