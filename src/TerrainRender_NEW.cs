/*
 * Draws a tile map's terrain into SpriteMerge batches, split by square spatial block and by layer
 * name, and derives a per-tile altitude from wall tiles. SetData (flipped copy) or LinkData
 * (caller's dictionary) supplies the tiles. Render sorts the tiles, clears the affected batches,
 * calls each tile option's RenderAtPos with this renderer, then builds the batches. GetSPM turns a
 * position into a block index and lazily creates or returns that block's batch. The altitude cache
 * is built on the first GetAltitudeValue call and dropped whenever the data changes or Render
 * runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TerrainRender_NEW : TerrainRenderBase
{
	/// <summary>
	/// Caps the number of CalAltitude passes and is also the divisor in GetAltitudeValue; with 5, a
	/// tile's magnitude can reach 6, which gives ±1.2.
	/// </summary>
	public static int ALTITUDE_ITERATION_TIME = 5;

	/// <summary>
	/// 场景数据
	/// </summary>
	public Dictionary<Inctor2, MapDesignTile> dic_tiles = new Dictionary<Inctor2, MapDesignTile>();

	/// <summary>
	/// Integer altitude per tile position; emptied by LinkData, SetData and Render and refilled on
	/// demand.
	/// </summary>
	private Dictionary<Inctor2, int> dic_altitude = new Dictionary<Inctor2, int>();

	public bool in_maped;

	/// <summary>
	/// Width of one square block in world units, used by GetBlockIndex.
	/// </summary>
	public int block_size = 16;

	/// <summary>
	/// Block index, then SPM layer name, to the one batch for that pair.
	/// </summary>
	public Dictionary<int, Dictionary<string, SpriteMerge>> dic_spm = new Dictionary<int, Dictionary<string, SpriteMerge>>();

	//唯一逻辑标识符目录
	public Dictionary<int, Dictionary<string, List<SpriteMerge>>> dic_logic = new Dictionary<int, Dictionary<string, List<SpriteMerge>>>();

	/// <summary>
	/// Cloned by CreateSpm, which needs a SpriteMerge component on the clone.
	/// </summary>
	public GameObject spm_tempplate;

	/// <summary>
	/// Sorting order and replacement material are applied only when the batch is created; a later
	/// option with the same layer name gets the existing batch unchanged. Blank logic names are not
	/// registered.
	/// </summary>
	protected SpriteMerge AcquireSPM(int block_ind, TerrainOptionBase opt)
	{
		SpriteMerge result;

		//逻辑索引 方便回收重建
		string texture_layer_name = opt.GetSPMLayerName ();
		int sorting_layer = opt.render_layer;

		if (!dic_spm.ContainsKey (block_ind)) {			
			dic_spm.Add (block_ind, new Dictionary<string, SpriteMerge> ());
		}
		if (!dic_spm [block_ind].ContainsKey (texture_layer_name)) {
			result = CreateSpm (texture_layer_name, sorting_layer, opt.replace_mat);

			dic_spm [block_ind].Add (texture_layer_name, result);
			string logic_layer_name = opt.GetLogicLayerName ();
			if (!string.IsNullOrWhiteSpace (logic_layer_name)) {
				if (!dic_logic.ContainsKey (block_ind)) {
					dic_logic.Add (block_ind, new Dictionary<string, List<SpriteMerge>> ());
				}
				if (!dic_logic [block_ind].ContainsKey (logic_layer_name)) {
					dic_logic [block_ind].Add (logic_layer_name, new List<SpriteMerge>());
				}
				dic_logic [block_ind] [logic_layer_name].Add (result);
			}


		} else {
			result =  dic_spm [block_ind] [texture_layer_name];
		}

		return result;
	}

	protected SpriteMerge CreateSpm(string tex_name,int sorting_layer,Material special_material){
		SpriteMerge spm = GameObject.Instantiate(spm_tempplate, this.transform).GetComponent<SpriteMerge>();
		spm.name = tex_name;


		// Only these two layer names are moved to the "DECO" sorting layer.
		if (tex_name == "SP_PASSABLE" || tex_name == "SP_UNPASSABLE") {
			spm.SortingLayerName = "DECO";
		}

		spm.SortingOrder = sorting_layer;
		if (special_material != null) {
			spm.replace_mat = special_material;
		}

		return spm;
	}

	public override void Init ()
	{
	}

	/// <summary>
	/// Passes null rather than bounds to every batch; the dictionaries keep their entries, so the
	/// batches are reused.
	/// </summary>
	public override void Clear ()
	{
		foreach (var item in dic_spm.Values) {
			foreach (var key in item.Keys) {
				item [key].Clear (null);
			}
		}
	}

	public override void LinkData (Dictionary<Inctor2, MapDesignTile> dic)
	{
		// Keeps the caller's dictionary itself, unlike SetData, so later changes to it show in the
		// next Render.
		dic_tiles = dic;
		dic_altitude.Clear ();
	}

	/// <summary>
	/// 为不同类型的地形添加蒙版
	/// </summary>
	public virtual void SetColorMask(Dictionary<Texture2D,TexType> dic_color_terrain,float map_size_x,float map_size_y,MapFlipStrategy flip=MapFlipStrategy.NONE){
		Shader s = Shader.Find ("Sprites/DefaultSPM");

		// Set before the null check so map size and flip reach the shader even when no masks are
		// given.
		Shader.SetGlobalFloat ("_MapX", map_size_x);
		Shader.SetGlobalFloat ("_MapY", map_size_y);
		Shader.SetGlobalInt ("_MapFlip", (int)flip);//处理翻转地块遮罩贴图纹理错位问题

		if (dic_color_terrain == null) {
			return;
		}

		// Every mask is removed first, so layers with no matching type end up with none.
		foreach(var type in dic_spm.Values){
			foreach (var spm in type) {
				spm.Value.main_mat.SetTexture ("_ColorMask", null);
			}
		}		

		foreach(var kv in dic_color_terrain){
			Texture2D tex = kv.Key;
			TexType type = kv.Value;

			// If two textures share a type, the one enumerated later wins.
			foreach(var block_dir in dic_spm.Values){
				foreach(var layer in block_dir){
					
					//需要判断当前渲染层是否为植被生长区域
					if (GlobalTerrain.dic_tex.ContainsKey (layer.Key)) {
						TerrainOptionBase opt = GlobalTerrain.dic_tex [layer.Key];

						if (type == opt.tex_type) {
							layer.Value.main_mat.SetTexture ("_ColorMask", tex);

							if (opt is TileOption) {
								TileOption opt3 = (TileOption)opt;
								if (opt3.use_cliff) {
									// Cliff batches of a matching TileOption get the same mask,
									// but only those in the same block.
									foreach (var cliff in opt3.cliff_settings) {
										if (block_dir.ContainsKey (cliff.Cliff)) {
											block_dir [cliff.Cliff].main_mat.SetTexture ("_ColorMask", tex);
										}
									}
								}

							}
						}
					}
					
				}
			}
		}
	}


	public override void SetData (Dictionary<Inctor2, MapDesignTile> dic)
	{
		dic_tiles = new Dictionary<Inctor2, MapDesignTile> ();//避免引用修改传入的字典

		foreach (var item in dic.Values) {
			
			MapDesignTile t = new MapDesignTile ();
			t.data = item.data;
			t.eva = item.eva;
			//转为翻转数据绘制
			t.pos = LevelData.GetFlipS(map_flip, item.pos);

			// Add throws if two source tiles flip to the same position.
			dic_tiles.Add (t.pos, t);
		}

		dic_altitude.Clear ();
	}

	/// <summary>
	/// Blocks are numbered in a square spiral: block (0,0) is 1 and ring n = max(|x|,|y|) takes
	/// (2n-1)²+2 to (2n+1)², clockwise from (n,0). Example: position (20,5), size 16 gives block
	/// (1,0), n 1, d² 9, right edge, so 9-7-0 = 2. The cast truncates toward zero, so any
	/// coordinate between -16 and 16 lands in column or row 0.
	/// </summary>
	public int GetBlockIndex(Vector2 pos){
		Vector2Int blocks = new Vector2Int (
			(int)pos.x/block_size,
			(int)pos.y/block_size
		);

		int n = Mathf.Max (Mathf.Abs (blocks.x), Mathf.Abs (blocks.y));

		int d = 2 * n + 1;
		int d_square = d * d;

		int index = d_square;


		//根据所在环的四条边分别计算索引
		if (blocks.y == n) {
			index = d_square-n + blocks.x;
		}else
		if (blocks.x == -n) {
			index = d_square-n*3 + blocks.y;
		}else
		if (blocks.y == -n) {
			index = d_square-n*5 - blocks.x;
		} else
		if (blocks.x == n) {
			index = d_square-n*7 -blocks.y;
		}

		return index;
	}


	public SpriteMerge GetSPM(Vector2 world_pos,TerrainOptionBase opt){
		int block_ind = GetBlockIndex (world_pos);

		return AcquireSPM (block_ind, opt);//拿到了绘制源头-SpriteMerge图集单元
	}
		
	/// <summary>
	/// Base first, then a redraw with no layer limit and no bounds.
	/// </summary>
	public override void Render_MDT ()
	{
		base.Render_MDT ();

		Render ();
	}

	public override void Render_SGT ()
	{
		base.Render_SGT ();

		Render ();
	}

	/// <summary>
	/// Returns true for a position that should be counted.
	/// </summary>
	public delegate bool IsOutside(Inctor2 inc);

	/// <summary>
	/// limit_layer narrows clearing and drawing to its layer, its cliff layers and layers sharing
	/// its logic name; bounds narrows both to tiles inside them, but a RockOption limit clears with
	/// null and draws every tile. With no bounds the array is empty and all tiles draw.
	/// </summary>
	public void Render(TerrainOptionBase limit_layer = null,params Bounds[] bounds){
		//地形块即为一块SpriteMerge

		//格子绘制顺序有严格规定 需要预先对格子坐标排序
		dic_altitude.Clear ();
		List<Inctor2> ls_sort = new List<Inctor2> ();
		ls_sort.AddRange (dic_tiles.Keys);
		//按照高-低,右-左的方向排序
		ls_sort.Sort ((a,b)=>{
			// Descending y, then descending x: (1,0),(0,1),(2,0) sort to (0,1),(2,0),(1,0).
			if(a.y!=b.y)return a.y<b.y ? 1:-1;
			else if(a.x!=b.x) return a.x<b.x ? 1:-1;
			else return 0;
		});

		foreach (var block_dir in dic_spm.Values) {
			foreach (var key in block_dir.Keys) {
				var spm = block_dir [key];
				//先清理原有渲染内容 SpriteMerge

				if (limit_layer != null) {
					if (limit_layer.GetSPMLayerName () == key) {//逻辑层与资源层同名
						if (limit_layer is RockOption) {
							spm.Clear (null);
						} else {
							spm.Clear (bounds);
						}
					}else
					if (limit_layer is TileOption) {
						TileOption opt3 = (TileOption)limit_layer;
						if (opt3.use_cliff) {
							foreach (var cliff in opt3.cliff_settings) {
								if (cliff.Cliff == key) {
									spm.Clear (bounds);
								}
							}
						}

					}
				} else {
					spm.Clear (bounds);
				}
			}
		}


		foreach (var block_dir in dic_logic.Values) {
			foreach (var kv in block_dir) {
				//按照逻辑分割数据 比如悬崖渲染在单独spm里 那么其逻辑标识即为"CLIFF"
				if (limit_layer != null && kv.Key == limit_layer.GetLogicLayerName ()) {
					var spm_ls = kv.Value;

					foreach (var spm in spm_ls) {
						if (limit_layer is RockOption) {
							spm.Clear (null);
						} else {
							spm.Clear (bounds);
						}
					}
				}
			}
		}

		// Every key must exist in GlobalTerrain.dic_tex or the lookup throws.
		if (limit_layer != null) {
			List<string> ls_key = dic_temp_prerender.Keys.ToList ();

			foreach (var key in ls_key) {
				TerrainOptionBase opt = GlobalTerrain.dic_tex [key];
				if (opt.GetLogicLayerName () == limit_layer.GetLogicLayerName ()) {
					dic_temp_prerender.Remove (opt.name);
				}
			}
		} else {
			dic_temp_prerender.Clear ();
		}


		foreach (var pos in ls_sort) {
			//根据格子地形类型 找到对应的渲染层 并将其渲染到该层
			Vector3 v = (Vector3)pos.toVector ();

			MapDesignTile mdt = dic_tiles[pos];

			// A tile draws if it lies in any of the bounds, if there are none, or under a
			// RockOption limit.
			if (limit_layer is RockOption || bounds.Length==0 || RTSTools.Library.Contains(bounds,v)) {//判断条件 格子在渲染区域内
				foreach (var tex_type in mdt.data.Keys) {//根据类型查找地形单元格配置 leveldata->texoption
					if (GlobalTerrain.dic_tex.ContainsKey (tex_type)) {
						TerrainOptionBase opt = GlobalTerrain.dic_tex [tex_type];

						if (limit_layer != null) {
							// Matching either the SPM layer name or the logic name is enough.
							if (limit_layer.GetSPMLayerName () == opt.GetSPMLayerName () || limit_layer.GetLogicLayerName () == opt.GetLogicLayerName ()) {//逻辑层与资源层同名
								opt.RenderAtPos (this, pos);
							}
						} else {
							opt.RenderAtPos (this, pos);
						}
					}
				}
			}
		}


		//图集完成后 此时SpriteMerge拿到了平铺好的贴图 完成了与屏幕UV渲染对应
		foreach (var block_dir in dic_spm.Values) {
			// Every batch is rebuilt, even those the limit left alone; options marked
			// render_as_sprite pass true.
			foreach (var key in block_dir.Keys) {
				if (GlobalTerrain.dic_tex.ContainsKey (key) && GlobalTerrain.dic_tex [key].render_as_sprite) {
					block_dir [key].Build (true);
				} else {
					block_dir [key].Build ();
				}
			}
		}
	}

	/// <summary>
	/// Counts the positions at the Inctor2.DIRS offsets for which cb returns true.
	/// </summary>
	public int GetNearbyCount(Inctor2 self_pos,IsOutside cb){
		int del_len=0;

		foreach (var dir in Inctor2.DIRS) {
			if (cb (dir + self_pos)) {
				del_len++;
			}
		}

		return del_len;
	}

	/// <summary>
	/// 寻找与当前位置环向距离为 size 的判定方格 用于深度优先搜索算法 
	/// </summary>
	/// <param name="self_pos">Self position.</param>
	/// <param name="size">Size.</param>
	/// <param name="cb">Cb.</param>
	public int GetNearCount(Inctor2 self_pos,int size,IsOutside cb){
		int del_len=0;

		// Checks rows y=1 and y=-size for x from -1 to size, and columns x=-size and x=1 for y
		// from 0 to size-1; with size 1 these are exactly the eight surrounding tiles, each once.
		for (int i = -1; i <= size; i++) {
			if (cb (self_pos + new Inctor2( i, 1))) {
				del_len++;
			}

			if (cb (self_pos + new Inctor2( i, -size))) {
				del_len++;
			}
		}
		for (int i = 0; i < size; i++) {
			if (cb (self_pos + new Inctor2( -size, i))) {
				del_len++;
			}
			if (cb (self_pos + new Inctor2(  1, i))) {
				del_len++;
			}
		}

		return del_len;
	}

	/// <summary>
	/// Positions missing from dic_tiles make the indexer throw. Walls give positive values, others
	/// negative; 3 becomes 0.6.
	/// </summary>
	public float GetAltitudeValue(Inctor2 pos){
		if (dic_altitude.Count == 0) {
			GenAltitudeValue ();
		}

		return (float)dic_altitude[pos]/ALTITUDE_ITERATION_TIME;
	}

	void GenAltitudeValue(){
		dic_altitude.Clear ();

		if (dic_tiles == null) {
			return;
		}

		foreach (var kv in dic_tiles) {
			// Walls start at 1, other tiles at -1; the sign never changes afterwards.
			dic_altitude.Add (kv.Key, kv.Value.eva == MapDesignTileEva.WALL?1:-1);
		}

		//每一次的迭代都应该为相邻的数值+1
		var dirty = new List<Inctor2> ();
		foreach (var inc in dic_altitude.Keys) {
			dirty.Add (inc);
		}

		int n=0;
		// Ends early once every tile has failed a check.
		while (dirty.Count>0 && n<ALTITUDE_ITERATION_TIME) {
			n++;
			CalAltitude (dirty);
		}
	}

	/// <summary>
	/// A tile moves 1 further from 0 only when every existing 8-neighbour has the same sign and at
	/// least the same magnitude. A tile that fails is removed and never checked again. The loop runs
	/// backwards so that RemoveAt does not skip entries.
	/// </summary>
	void CalAltitude(List<Inctor2> dirty_tiles){
		//执行逻辑之后 dirty_tiles会被减少为不洁格子的条目 inc为某个地形格

		for (int i = dirty_tiles.Count-1; i >=0; i--) {
			bool flag = true;
			int val = dic_altitude [dirty_tiles [i]];

			foreach (var dir in Inctor2.DIRS8) {
				var neer = dirty_tiles [i] + dir;

				if (dic_altitude.ContainsKey (neer)) {
					//环绕斜坡的其他格子数值与当前格子必须同号且不低于当前格子 否则停止增加 
					int val2 = dic_altitude [neer];

					// Neighbours off the map are ignored. Example: a 3x3 wall block in floor; edge
					// walls touch -1 and stay at 1, the centre sees only 1s and rises to 2, then
					// fails next pass, ending at 0.4.
					if (val*val2<0 || Mathf.Abs(val2) < Mathf.Abs(val)) {
						flag = false;
						break;
					}
				}
			}

			if (flag) {
				dic_altitude [dirty_tiles [i]] += val > 0 ? 1 : -1;
			} else {
				//持续迭代移除不再增加的格子 减少负载
				dirty_tiles.RemoveAt (i);
			}
		}
	}

	/// <summary>
	/// Option name to per-tile AutoFillType; Render empties it fully, or per logic layer, before
	/// redrawing.
	/// </summary>
	public Dictionary<string, Dictionary<Inctor2, AutoFillType>> dic_temp_prerender = new Dictionary<string, Dictionary<Inctor2, AutoFillType>> ();
}
