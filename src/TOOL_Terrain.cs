/*
 * Paints one terrain layer, tex_op, onto grid cells. While the left button is held, Space is up
 * and the pointer is not over UI, OnUpdate draws on the cell under the mouse whenever that cell
 * changes or the button is first pressed; Shift widens this to a square brush, Alt erases,
 * limit_by_terrain restricts drawing to GROUND tiles and Ctrl defers DrawTerrain_Update until
 * OnMouseUp. U flood-fills empty cells from the mouse, and the pick button cycles through terrain
 * tools whose layers the tile under the mouse holds.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;


public class TOOL_Terrain : ISLED_Tool
{
	public enum TerrainToolOp
	{
		DRAW = 0,
		DRAW_INVI = 1,
		ERASE = 2,
	}

	public int bit;
	public TerrainOptionBase tex_op;
	public Inctor2 last_block;

	public bool limit_by_terrain;
	bool need_update_on_mouse_up;
	public int shift_size = 1;

	public override void OnSelect()
	{
		base.OnSelect();
		RefreshBottonBtn();
	}

	public void RefreshBottonBtn()
	{
		MapEd.self.ui.AddBottonBtn("清除本层", () =>
		{
			MapEd.self.ClearTerrain(tex_op);
		});
		MapEd.self.ui.AddBottonBtn("填充本层", () =>
		{
			MapEd.self.FullFillTerrain(tex_op);
		});
		MapEd.self.ui.AddBottonBtn("笔刷+", () =>
		{
			shift_size++;
		});
		MapEd.self.ui.AddBottonBtn("笔刷-", () =>
		{
			shift_size--;
			if (shift_size <= 1)
				shift_size = 1;
		});

		// Declared before the assignment so the click handler can rename its own button.
		UI_MapEd_CmnBtn btn_cmn_limit_by_terrain = null;
		btn_cmn_limit_by_terrain = MapEd.self.ui.AddBottonBtn("地块限制:"+ (limit_by_terrain ? "ON" :"off") , () =>
		{
			limit_by_terrain = !limit_by_terrain;
			btn_cmn_limit_by_terrain.txt_name.text = "地块限制:" + (limit_by_terrain ? "ON" : "off");

		});
	}

	public override void OnClick()
	{
		base.OnClick();
	}

	public override void OnMouseUp()
	{
		base.OnMouseUp();
		if (need_update_on_mouse_up)
		{
			MapEd.self.DrawTerrain_Update(tex_op);
			need_update_on_mouse_up = false;
		}
	}

	/// <summary>
	/// Static, so the cycling position is shared by every terrain tool and carries over between
	/// tiles.
	/// </summary>
	static int right_picker_ind = 0;
	public override void OnPickBtnDown()
	{
		base.OnPickBtnDown();
		var mp_inc = ISLED_Tool.MouseINC();

		if (MapEd.self.cur_mapDesign.tiles.ContainsKey(mp_inc))
		{
			var target_tile = MapEd.self.cur_mapDesign.tiles[mp_inc];
			// Wraps to the first layer once the index reaches the layer count; a tile with three
			// layers picks 0, 1, 2, 0 on successive presses, in the dictionary's key order.
			if (right_picker_ind >= target_tile.data.Keys.Count)
				right_picker_ind = 0;
			int ind = 0;
			foreach (var item in target_tile.data.Keys)
			{
				if (ind == right_picker_ind)
				{
					foreach (ISLED_Tool sitem in MapEd.self.tools)
					{
						if (sitem is TOOL_Terrain)
						{
							if ((sitem as TOOL_Terrain).tex_op.name == item)
							{
								MapEd.self.SelectTool(sitem, false);
							}
						}
					}
					break;
				}
				ind++;
			}
			right_picker_ind++;
		}
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		bool combo_keyshift = Input.GetKey(KeyCode.LeftShift);
		bool combo_keyalt = Input.GetKey(KeyCode.LeftAlt);
		bool combo_keyctrl = Input.GetKey(KeyCode.LeftControl);

		//普通
		if (!Input.GetKey(KeyCode.Space) && Input.GetMouseButton(0) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
		{
			var mp_inc = ISLED_Tool.MouseINC();
			// Drawing only on a new cell or a fresh press avoids repainting the same cell every
			// frame.
			if (last_block != mp_inc || Input.GetMouseButtonDown(0))
			{
				last_block = mp_inc;

				if (combo_keyshift)
				{
					for (int ix = -shift_size; ix <= shift_size; ix++)
					{
						for (int iy = -shift_size; iy <= shift_size; iy++)
						{
							// Square corners are skipped: radius 1 paints a 3 by 3 plus shape of 5
							// cells, radius 2 a 5 by 5 square less 4 corners, 21 cells.
							if (Mathf.Abs(ix) == shift_size && Mathf.Abs(iy) == shift_size)
								continue;

							var shift = mp_inc + new Inctor2(ix, iy);


							// In brush mode the GROUND check applies to erasing as well as
							// drawing.
							if (limit_by_terrain)
							{
								if (MapEd.self.cur_mapDesign.tiles.ContainsKey(shift) && MapEd.self.cur_mapDesign.tiles[shift].eva == MapDesignTileEva.GROUND)
									MapEd.self.DrawTerrain(shift, tex_op, combo_keyalt ? TerrainToolOp.ERASE : TerrainToolOp.DRAW);
							}
							else
								MapEd.self.DrawTerrain(shift, tex_op, combo_keyalt ? TerrainToolOp.ERASE : TerrainToolOp.DRAW);
						}
					}
					// With Ctrl held, the refresh waits for OnMouseUp so a whole stroke is updated
					// once.
					if (combo_keyctrl)
					{
						need_update_on_mouse_up = true;
					}
					else
						MapEd.self.DrawTerrain_Update(tex_op);
				}
				else
				{
					// For a single cell, erasing with Alt bypasses the terrain limit; drawing
					// needs the limit off or a GROUND tile at that cell.
					if (!limit_by_terrain || combo_keyalt || (MapEd.self.cur_mapDesign.tiles.ContainsKey(mp_inc) && MapEd.self.cur_mapDesign.tiles[mp_inc].eva == MapDesignTileEva.GROUND))
					{
						MapEd.self.DrawTerrain(mp_inc, tex_op, combo_keyalt ? TerrainToolOp.ERASE : TerrainToolOp.DRAW);

						if (combo_keyctrl)
						{
							need_update_on_mouse_up = true;
						}
						else
							MapEd.self.DrawTerrain_Update(tex_op);
					}
				}



			}
		}

		if (!Input.GetKey(KeyCode.Space) && Input.GetKeyDown(KeyCode.U))
		{
			Inctor2 started_point = ISLED_Tool.MouseINC();
			var bs = new BreathSearch();
			// Every cell the search returns through BreathCheck_Simple, given 200 as its argument,
			// is painted, followed by a single update.
			var lists = bs.DoSearch(started_point, 200, BreathCheck_Simple);
			foreach (var item in lists)
			{
				MapEd.self.DrawTerrain(item, tex_op, TerrainToolOp.DRAW);
			}
			MapEd.self.DrawTerrain_Update(tex_op);
		}
	}

	public override void SelectSource()
	{
		base.SelectSource();
	}

	BreathSearch.ClientRes BreathCheck_Simple(Inctor2 p)
	{
		var res = new BreathSearch.ClientRes();
		res.stg = BreathSearch.ClientResStrategy.WALL;
		// Out-of-bound cells and cells that already have a tile act as walls; only in-bound cells
		// with no tile entry let the fill through.
		if (!MapEd.self.OutOfBound(p))
		{
			if (!MapEd.self.cur_mapDesign.tiles.ContainsKey(p))
				res.stg = BreathSearch.ClientResStrategy.PASS;
		}
		return res;
	}
	BreathSearch.ClientRes BreathCheck_Simple2(Inctor2 p)
	{
		var res = new BreathSearch.ClientRes();
		res.stg = BreathSearch.ClientResStrategy.WALL;
		if (!MapEd.self.OutOfBound(p))
		{
			if (MapEd.self.cur_mapDesign.tiles.ContainsKey(p) && MapEd.self.cur_mapDesign.tiles[p].data.ContainsKey((MapEd.self.cur_tool as TOOL_Terrain).tex_op.name))
				res.stg = BreathSearch.ClientResStrategy.PASS;
		}
		return res;
	}
}
