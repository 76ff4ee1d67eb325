/*
 * Places single units by name, or named unit groups, at the clicked point, rounded to whole
 * coordinates unless LeftControl is held, on the player side with LeftAlt and the enemy side
 * otherwise. TOOL_UnitSelect runs the generic selection tool over units and groups together and
 * adds two keys: G links the selected units to a selected group or unlinks them, and C flips the
 * side of every selected unit and group.
 */
using UnityEngine;
using System.Collections.Generic;

public class TOOL_Unit : ISLED_Tool
{
    public string sd_name;
	public override void OnClick()
	{
		base.OnClick();

		var point_mp = (Vector3)MouseWP();
		if (!Input.GetKey(KeyCode.LeftControl))
		{
			var point_grid = point_mp;

			point_grid.x = Mathf.RoundToInt(point_mp.x);

			point_grid.y = Mathf.RoundToInt(point_mp.y);

			point_mp = point_grid;
		}
		var fraction = Input.GetKey(KeyCode.LeftAlt);
		MapEd.self.PlaceUnit(sd_name, point_mp, fraction ? Fraction.PLAYER : Fraction.ENEMY);
	}
}

public class TOOL_UnitGroup : ISLED_Tool
{
	public string group_name;
	public override void OnClick()
	{
		base.OnClick();

		var point_mp = (Vector3)MouseWP();
		if (!Input.GetKey(KeyCode.LeftControl))
		{
			var point_grid = point_mp;

			point_grid.x = Mathf.RoundToInt(point_mp.x);

			point_grid.y = Mathf.RoundToInt(point_mp.y);

			point_mp = point_grid;
		}
		var fraction = Input.GetKey(KeyCode.LeftAlt);
		MapEd.self.PlaceUnitGroup(group_name, point_mp, fraction ? Fraction.PLAYER :Fraction.ENEMY);
	}
}

public class TOOL_UnitSelect : TOOL_ObjSelect<ISLED_Obj>
{
	/// <summary>
	/// Rebuilt from MapEd's unit and group lists on every read, so box selection sees the current
	/// objects; assignments are ignored.
	/// </summary>
	public override List<ISLED_Obj> total_objs
	{
		get
		{
			m_total_objs.Clear();

			m_total_objs.AddRange(MapEd.self.units);
			m_total_objs.AddRange(MapEd.self.groups);

			return m_total_objs;
		}
		set
		{
		}
	}

	public override void OnSelect()
	{
		base.OnSelect();

		// Both buttons have no action; they only label the G and C keys handled in OnUpdate.
		MapEd.self.ui.AddBottonBtn("G: 连接组", null);

		MapEd.self.ui.AddBottonBtn("C: 切换阵营", null);
	}

	protected override bool ObjectFilter(ISLED_Obj obj)
	{
		return obj is ISLED_Obj_Unit || obj is ISLED_Obj_UnitGroup;
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		if (Input.GetKeyDown(KeyCode.G))
		{
			ISLED_Obj_UnitGroup group = null;
			List<ISLED_Obj_Unit> lists = new List<ISLED_Obj_Unit>();

			// If several groups are selected, the last one in the selection is used.
			foreach (ISLED_Obj item in MapEd.self.selected_obj)
			{
				if (item is ISLED_Obj_UnitGroup)
					group = (ISLED_Obj_UnitGroup) item;
				if (item is ISLED_Obj_Unit)
					lists.Add((ISLED_Obj_Unit) item);
			}

			// With no group selected, G detaches every selected unit from whatever group it is in.
			if(group == null) //所有单位脱组
			{
				foreach (var item in lists)
				{
					if (item.mapdesign_unit.group != null)
						item.mapdesign_unit.group.units.Remove(item.mapdesign_unit);
					item.mapdesign_unit.group = null;
				}
			}
			else //所有单位入组
			{
				int num_changed = 0;
				foreach (var item in lists)
				{
					// Units already in the target group are left alone and not counted.
					if(item.mapdesign_unit.group != group.design_unitgroup)
					{
						num_changed++;

						//从一个组离开
						if (item.mapdesign_unit.group != null)
							item.mapdesign_unit.group.units.Remove(item.mapdesign_unit);

						item.mapdesign_unit.group = group.design_unitgroup;
						group.design_unitgroup.units.Add(item.mapdesign_unit);
					}
				}

				// If every selected unit was already in the group, G takes them all back out, so
				// pressing it twice links and then unlinks.
				if (num_changed == 0)
				{
					foreach(var item in lists)
					{
						//从一个组离开
						item.mapdesign_unit.group.units.Remove(item.mapdesign_unit);
						item.mapdesign_unit.group = null;
					}
				}
			}
		}

		if (Input.GetKeyDown(KeyCode.C))
		{
			foreach (ISLED_Obj item in MapEd.self.selected_obj)
			{
				if (item is ISLED_Obj_UnitGroup)
				{
					var arrayObj = item as ISLED_Obj_UnitGroup;
					// Each object flips on its own between PLAYER and ENEMY, so a mixed selection
					// stays mixed.
					arrayObj.design_unitgroup.fraction = arrayObj.design_unitgroup.fraction == Fraction.PLAYER ? Fraction.ENEMY : Fraction.PLAYER;
				}
				else if (item is ISLED_Obj_Unit)
                {
                    var arrayObj = item as ISLED_Obj_Unit;
                    arrayObj.mapdesign_unit.fraction = arrayObj.mapdesign_unit.fraction == Fraction.PLAYER ? Fraction.ENEMY : Fraction.PLAYER;
                }
			}
        }
	}
}
