using System.Collections.Generic;
using CreativeSpore.SuperTilemapEditor;
using RTSTools;
using UnityEngine;

// Token: 0x0200026B RID: 619
public class EngZoneRender : MonoBehaviour
{
	// Token: 0x06001E4C RID: 7756 RVA: 0x0001F62B File Offset: 0x0001D82B
	public void Start()
	{
		this.map_land.TintColor = this.c1;
	}

	// Token: 0x06001E4D RID: 7757 RVA: 0x0001F63E File Offset: 0x0001D83E
	public void LinkData(Dictionary<Inctor2, StgTile> dic)
	{
		this.dic_tiles = dic;
	}

	// Token: 0x06001E4E RID: 7758 RVA: 0x000B09CC File Offset: 0x000AEBCC
	public void SetData(List<StgTile> tiles)
	{
		// Adding a second tile at an existing position throws, so each position may appear only
		// once.
		this.dic_tiles = new Dictionary<Inctor2, StgTile>();
		foreach (StgTile tile in tiles)
		{
			this.dic_tiles.Add(tile.pos, tile);
		}
	}

	// Token: 0x06001E4F RID: 7759 RVA: 0x0001F647 File Offset: 0x0001D847
	private void Update()
	{
		// Redraws once per second rather than every frame.
		this.timer += Time.deltaTime;
		if (this.timer > 1f)
		{
			this.timer -= 1f;
			this.Render();
		}
	}

	// Token: 0x06001E50 RID: 7760 RVA: 0x000B0A34 File Offset: 0x000AEC34
	public void Render()
	{
		if (this.dic_tiles == null)
		{
			return;
		}
		this.map_land.ClearMap(false);
		// Requires a selected button with a command; the power-zone rule uses that command's main
		// unit.
		EqCmd data_cmd = STG.self.selected_button.data_cmd;
		bool is_drop_bd = data_cmd.is_drop_bd.value;
		foreach (StgTile tile in this.dic_tiles.Values)
		{
			int state;
			// State 0 erases non-ground tiles, 2 marks blocked ground, 1 marks visible free ground
			// and 3 marks free ground in fog; each state picks a tile index.
			if (tile.terrain_eva != MapDesignTileEva.GROUND)
			{
				state = 0;
			}
			else if (tile.bd != null || tile.temp_occupied)
			{
				state = 2;
			}
			else if (!tile.unlocked_by_unit)
			{
				state = 2;
			}
			else if (!tile.reachable)
			{
				state = 2;
			}
			else if (tile.strong_deco)
			{
				state = 2;
			}
			else if (!tile.power_zone && data_cmd.unit_main.req_power_zone.value)
			{
				state = 2;
			}
			else if (STG.self.fow.QuerryPosVisible(STG.toWP(tile.pos)))
			{
				state = 1;
			}
			else
			{
				state = 3;
			}
			if (state == 0)
			{
				this.map_land.Erase(tile.pos.x, tile.pos.y);
			}
			else if (state == 1)
			{
				this.map_land.SetTile(tile.pos.x, tile.pos.y, 0, 0, eTileFlags.None);
			}
			else if (state == 2)
			{
				this.map_land.SetTile(tile.pos.x, tile.pos.y, 1, 0, eTileFlags.None);
			}
			else if (state == 3)
			{
				this.map_land.SetTile(tile.pos.x, tile.pos.y, 2, 0, eTileFlags.None);
			}
		}
		// The map is cleared and rebuilt in full, so the mesh has to be refreshed after every
		// pass.
		this.map_land.UpdateMesh();
	}

	// Token: 0x04001492 RID: 5266
	public Dictionary<Inctor2, StgTile> dic_tiles;

	// Token: 0x04001493 RID: 5267
	public STETilemap map_land;

	// Token: 0x04001494 RID: 5268
	public Color c1;

	// Token: 0x04001495 RID: 5269
	public Color c2;

	// Token: 0x04001496 RID: 5270
	private float timer;
}
