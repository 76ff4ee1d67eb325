/*
 * Builds a procedural node map into a MapDesign. Scattered nodes become a linked graph, each node
 * gets a role, land and roads are painted as tiles, and the untouched rest of the map rectangle is
 * filled from gradient noise. GenMap_Assault and GenMap_StandardAssault seed UnityEngine.Random,
 * reset the design, then run GenBaseNodes, a linking-and-role pass, GenPath and GenTerrain in that
 * order. Each step reads what earlier ones wrote into design.points and design.tiles, and
 * GenTerrain fills only cells GenPath left empty. Random choices come from the global Unity
 * generator, so the same seed and call order reproduce the map. open_nodes is a shared working
 * pool that each pass clears and refills.
 */
using System.Collections.Generic;
using UnityEngine;
using static TOOL_Terrain;
using RTSTools;
using System.Linq;

public class MapGen
{	
	public MapDesign design;
	public MapEd map_ed;
	/// <summary>
	/// Requested node count for EvenSpacedPointGen. GenMap_StandardAssault overwrites it, and
	/// min_distance, land_size and path_width, with fixed values.
	/// </summary>
	public int node_count = 14;
	/// <summary>
	/// Also pads the map: GenBaseNodes adds it to the farthest node coordinate before doubling.
	/// </summary>
	public int min_distance = 18;
	/// <summary>
	/// Link cap enforced only by SpecializeNodes; the Scan_ pipeline does not read it.
	/// </summary>
	public int max_connect = 5;
	public int rd_seed;
	/// <summary>
	/// Tile radius of a node's land disc once rounded, halved for DROP nodes, and the offset scale
	/// for drops in Scan_LinkAndSpecializeNodes and CreateDropNode.
	/// </summary>
	public float land_size = 7;
	/// <summary>
	/// Width given to GetLine for roads between linked nodes; CreateDropNode also uses it to push
	/// drops off a road.
	/// </summary>
	public float path_width = 3;
	public string tex_ground = "G_PLAIN";
	public string tex_path = "G_PLAIN_ROAD";
	public string tex_moutain = "W_ROCK";
	public string tex_void = "V_PLAIN";
	/// <summary>
	/// Degrees; LinkNodes cuts the longer of any two links that leave a node closer together than
	/// this.
	/// </summary>
	public float min_angle = 30;
	public int dark_white_scale = 5; //黑白噪点质量（越大越密）

	/// <summary>
	/// Shared working pool: each pass clears and refills it, so its contents only mean something
	/// within the method that last filled it.
	/// </summary>
	private List<MapDesignPos> open_nodes = new List<MapDesignPos>();
	/// <summary>
	/// Stores the seed and reseeds Unity's global generator, which every later random draw here
	/// reads.
	/// </summary>
	public void SetSeed(int seed)
	{
		rd_seed = seed;
		UnityEngine.Random.InitState(seed);
	}

	public void Reset()
	{
		design.Reset();
	}

	/// <summary>
	/// Adopts a level's existing design and recovers texture names from its painted tiles: each
	/// texture key is classed through GlobalTerrain.dic_tex, and the last GROUND, HOLLOW and WALL
	/// key seen wins.
	/// </summary>
	public void BindLevelData(LevelData ld)
	{
		design = ld.map_design;

		tex_ground = "";
		tex_path = "";
		tex_moutain = "";
		tex_void = "";

		foreach (var kv_map in design.tiles.Values)
		{
			foreach (var key in kv_map.data.Keys)
			{
				var item = GlobalTerrain.dic_tex[key];
				switch (item.tex_type)
				{
					case TexType.GROUND:
						tex_ground = key;
						break;
					case TexType.HOLLOW:
						tex_void = key;
						break;
					case TexType.WALL:
						tex_moutain = key;
						break;
				}
				
				
			}

			if (!string.IsNullOrEmpty(tex_ground)
			    && !string.IsNullOrEmpty(tex_path)
			    && !string.IsNullOrEmpty(tex_void)
			    && !string.IsNullOrEmpty(tex_moutain))
			{
				return;
			}
		}
	}

	/// <summary>
	/// Picks ground, road, mountain and deep textures from a random environment of the level's
	/// stage, then uses map_name as the seed, so map_name must be integer text or int.Parse throws.
	/// </summary>
	public void GenWithLevel(LevelData ld)
	{
		var env_data = SD_Planet_Env.GetRandomENV(ld.stage.name);
		tex_ground = env_data.ground;
		tex_path = env_data.road;
		tex_moutain = env_data.moutain;
		tex_void = env_data.deep;
		GenMap_StandardAssault(int.Parse(ld.map_name));
	}
	/// <summary>
	/// Builds a triangulated graph with LinkNodes, then types it with SpecializeNodes. The table
	/// has no DROP or X_MONSTER entry; SpecializeNodes reads only the X_REWARD, X_RES, X_BOSS and
	/// X_EVENT counts and leaves every other node X_MONSTER.
	/// </summary>
	public void GenMap_Assault(int seed)
	{
		Dictionary<MapEdPointType, int> dic_node = new Dictionary<MapEdPointType, int>();
		dic_node.Add(MapEdPointType.X_RES, 2);
		dic_node.Add(MapEdPointType.X_REWARD, 2);
		dic_node.Add(MapEdPointType.X_EVENT, 1);
		dic_node.Add(MapEdPointType.X_BOSS, 1);
		
		rd_seed = seed;
		UnityEngine.Random.InitState(rd_seed);
		design.Reset();

		GenBaseNodes();
		LinkNodes();
		SpecializeNodes(dic_node);
		GenPath();
		GenTerrain();
	}
	/// <summary>
	/// Parameters are forced back to fixed values before generating, so field edits to these four
	/// have no effect here. Scan_LinkAndSpecializeNodes indexes X_RES, X_BOSS, X_EVENT and
	/// X_MONSTER directly, so this table must contain them.
	/// </summary>
	public void GenMap_StandardAssault(int seed)
	{
		node_count = 14;
		min_distance = 18;
		land_size = 7;
		path_width = 3;
		Dictionary<MapEdPointType, int> dic_node = new Dictionary<MapEdPointType, int>();
		dic_node.Add(MapEdPointType.X_RES, 2);
		dic_node.Add(MapEdPointType.X_REWARD, 2);
		dic_node.Add(MapEdPointType.DROP, 2);
		dic_node.Add(MapEdPointType.X_EVENT, 1);
		dic_node.Add(MapEdPointType.X_BOSS, 1);
		dic_node.Add(MapEdPointType.X_MONSTER, 3);
		rd_seed = seed;
		UnityEngine.Random.InitState(rd_seed);
		design.Reset();
		GenBaseNodes();
		Scan_LinkAndSpecializeNodes(dic_node);
		GenPath();
		GenTerrain();
	}
	/// <summary>
	/// Reruns only linking and role assignment on the current points, without reseeding or
	/// resetting the design.
	/// </summary>
	public void Test_StandardPath(){
		Dictionary<MapEdPointType, int> dic_node = new Dictionary<MapEdPointType, int>();
		dic_node.Add(MapEdPointType.X_RES, 2);
		dic_node.Add(MapEdPointType.X_REWARD, 2);
		dic_node.Add(MapEdPointType.DROP, 2);
		dic_node.Add(MapEdPointType.X_EVENT, 1);
		dic_node.Add(MapEdPointType.X_BOSS, 1);
		dic_node.Add(MapEdPointType.X_MONSTER, Random.Range(3,5));
		Scan_LinkAndSpecializeNodes(dic_node);
	}
	public void GenBaseNodes()
	{
		// EvenSpacedPointGen supplies the positions; each becomes an untyped X_SP node named by
		// its index.
		var even = new EvenSpacedPointGen(Vector2.zero, 1, node_count,
			min_distance, 7);
		var cur = Vector2.zero;
		for (var i = 0; i < even.points.Count; ++i)
		{
			var circle = new MapDesignPos();
			circle.type = MapEdPointType.X_SP;
			circle.node_id = "NODE_" + i.ToString();
			circle.pos = even.points[i];
			design.points.Add(circle);

			// Tracks the largest absolute x and y over all nodes, since the map is centred on the
			// origin.
			var p = new Vector2(Mathf.Abs(even.points[i].x), Mathf.Abs(even.points[i].y));
			if (p.x > cur.x)
			{
				cur.x = p.x;
			}

			if (p.y > cur.y)
			{
				cur.y = p.y;
			}
		}

		// Example: a farthest |x| of 40 with min_distance 18 gives map_size_x = floor(2 * 58) =
		// 116 and cam_size_x 106.
		design.map_size_x = Mathf.FloorToInt(2 * (cur.x + min_distance));
		design.map_size_y = Mathf.FloorToInt(2 * (cur.y + min_distance));
		design.cam_size_x = design.map_size_x - 10;
		design.cam_size_y = design.map_size_y - 10;
	}

	/// <summary>
	/// Grows a triangle mesh over the nodes, then prunes sharp link pairs. Each open edge
	/// (SideData) looks for the node that sees it under the widest angle on its unexplored side.
	/// The widest-angled edge overall is closed into a triangle and its two new sides are queued,
	/// until no edge finds a target.
	/// </summary>
	public void LinkNodes()
	{
		// A single node has nothing to link.
		if (design.points.Count == 1)
		{
			return;
		}
		open_nodes.Clear();
		var side_data = new List<SideData>();
		
		foreach (var p in design.points)
		{
			if (p != null)
			{
				open_nodes.Add(p);
			}
		}

		MapDesignPos new_node_a = null, new_node_b = null;
		//寻找最近的两个节点作为启始边
		new_node_a = open_nodes[UnityEngine.Random.Range(0, open_nodes.Count)];
		var min_cost = float.MaxValue;
		foreach (var p in open_nodes)
		{
			var d = Vector2.Distance(new_node_a.pos,p.pos);
			if(p==new_node_a || d>=min_cost){
				continue;
			}
			min_cost = d;
			new_node_b =p;
		}

		
		//最近的两个节点作为边
		LinkNode(new_node_a, new_node_b);



		if (open_nodes.Count == 0)
		{
			return;
		}


		//第一条边加入边Data
		side_data.Add(new SideData(new_node_a, new_node_b));
		// The first edge has no target_last yet, so this scan may pick a node on either side of
		// it.
		for (var j = 0; j < open_nodes.Count; ++j)
		{
			side_data[0].UpdateValue(open_nodes[j]);
		}

		LinkNode(new_node_a, side_data[0].target);
		LinkNode(new_node_b, side_data[0].target);
		// Each new side remembers the triangle's third node as target_last, so it only searches
		// outward, away from the triangle just built.
		side_data.Add(new SideData(new_node_a, side_data[0].target, new_node_b));
		side_data.Add(new SideData(new_node_b, side_data[0].target, new_node_a));
		// From here on the first edge searches only the side opposite its first triangle.
		side_data[0].target_last = side_data[0].target;
		//下一个边坐标
		var target = side_data[0].target;
		while (side_data.Count > 0)
		{
			// Sides touching the node just linked are reset before rescanning. Walking backwards
			// lets a side that finds no target be removed without skipping another.
			for (var i = side_data.Count - 1; i >= 0; --i)
			{
				if (side_data[i].target == target
				    || side_data[i].node_a == target
				    || side_data[i].node_b == target)
				{
					side_data[i].Reset();
				}
				for (var j = 0; j < open_nodes.Count; ++j)
				{
					side_data[i].UpdateValue(open_nodes[j]);
				}
				if (side_data[i].target == null)
				{
					side_data.Remove(side_data[i]);
				}
			}
			if(side_data.Count == 0)
				break;
			// Descending by value: the side whose best node has the widest angle is closed first.
			side_data.Sort((a,b)=>{ 
				if(a.value!=b.value){
					return a.value < b.value ? 1:-1;
				}
				return 0;
			});
			var edge_data = side_data[0];
			side_data.Remove(edge_data);
			LinkNode(edge_data.node_a, edge_data.target);
			LinkNode(edge_data.node_b, edge_data.target);
			side_data.Add(new SideData(edge_data.node_a, edge_data.target, edge_data.node_b));
			side_data.Add(new SideData(edge_data.node_b, edge_data.target, edge_data.node_a));
			target = edge_data.target;
		}

		// Angle pruning: for each pair of a node's links closer than min_angle, the longer link
		// goes. Example: links of length 10 at 0° and 20 at 20° with min_angle 30 lose the 20-long
		// one.
		foreach (var node in open_nodes)
		{
			for (var i = 0; i < node.next_pos.Count; ++i)
			{
				var dir1 = node.next_pos[i].pos - node.pos;
				for (var j = i + 1; j < node.next_pos.Count; ++j)
				{
					var dir2 = node.next_pos[j].pos - node.pos;
					if (!(Vector2.Angle(dir1, dir2) < min_angle))
					{
						continue;
					}
					//断掉距离更大的边
					if (dir1.magnitude > dir2.magnitude)
					{
						DeLinkNode(node, node.next_pos[i]);
						// Link i is gone. Stepping i back and leaving the inner loop makes the
						// outer ++i revisit the same index, which now holds the next link.
						--i;
						break;
					}
					else
					{
						DeLinkNode(node, node.next_pos[j]);
						// Link j is gone; stepping back rechecks the link that moved into slot j.
						--j;
					}
				}

			}
		}
	}
	
	/// <summary>
	/// Assigns roles on the linked graph. Every node starts as X_MONSTER, rewards become dead ends,
	/// overloaded nodes shed links, then home, resource, boss and event nodes are picked from the
	/// remaining candidates. Counts are read by indexer, so those keys must exist, and each
	/// placement assumes enough candidates remain.
	/// </summary>
	public void SpecializeNodes(Dictionary<MapEdPointType, int> dic_node)
	{
		open_nodes.Clear();
		foreach (var point in design.points)
		{
			open_nodes.Add(point);
			//默认为怪物节点
			point.type = MapEdPointType.X_MONSTER;
		}

		//创建奖励节点
		for (int i = 0; i < dic_node[MapEdPointType.X_REWARD]; i++)
		{
			//优先选择不可能连接奖励节点的节点长出奖励节点
			open_nodes.Sort((a, b) =>
			{
				if (a == b)
				{
					return 0;
				}
				// Existing rewards sort last, then nodes one or two links from a reward, so the
				// front is a node at least three links from any reward where one exists.
				if (a.type == MapEdPointType.X_REWARD)
				{
					return 1;
				}
				else if (b.type == MapEdPointType.X_REWARD)
				{
					return -1;
				}

				foreach (var p in a.next_pos)
				{
					if (p.type == MapEdPointType.X_REWARD)
					{
						return 1;
					}

					foreach (var p2 in p.next_pos)
					{
						if (p2.type == MapEdPointType.X_REWARD)
						{
							return 1;
						}
					}
				}

				foreach (var p in b.next_pos)
				{
					if (p.type == MapEdPointType.X_REWARD)
					{
						return -1;
					}

					foreach (var p2 in p.next_pos)
					{
						if (p2.type == MapEdPointType.X_REWARD)
						{
							return -1;
						}
					}
				}
				// Among equally free nodes, the less connected one comes first.
				if (a.next_pos.Count == b.next_pos.Count)
				{
					return 0;
				}
				else if (a.next_pos.Count > b.next_pos.Count)
				{
					return 1;
				}

				return -1;
			});
			// The chosen node keeps one link: its most connected neighbour (farther first on a
			// tie) is cut repeatedly, turning the reward into a dead end.
			while (open_nodes[0].next_pos.Count > 1)
			{
				open_nodes[0].next_pos.Sort((a, b) =>
				{
					if (a == b)
					{
						return 0;
					}
					if (a.next_pos.Count == b.next_pos.Count)
					{
						var d1 = Vector2.Distance(open_nodes[0].pos, a.pos);
						var d2 = Vector2.Distance(open_nodes[0].pos, b.pos);
						if (d1 >= d2)
						{
							return -1;
						}

						return 1;
					}

					if (a.next_pos.Count >= b.next_pos.Count)
					{
						return -1;
					}

					return 1;
				});
				DeLinkNode(open_nodes[0], open_nodes[0].next_pos[0]);
			}

			open_nodes[0].type = MapEdPointType.X_REWARD;
		}

		// Home candidates: nodes that are neither rewards nor linked to one.
		List<MapDesignPos> home_list = new List<MapDesignPos>();
		foreach (var node in open_nodes)
		{
			bool is_link_reward = false;
			foreach (var p in node.next_pos)
			{
				if (p.type == MapEdPointType.X_REWARD)
				{
					is_link_reward = true;
					break;
				}
			}

			if (is_link_reward)
			{
				continue;
			}
			
			// Trims to max_connect by cutting the most connected, then farthest, neighbour;
			// meeting a reward neighbour at the front stops trimming and excludes the node.
			while (node.next_pos.Count > max_connect)
			{
				node.next_pos.Sort((a, b) =>
				{
					if (a == b)
					{
						return 0;
					}
					if (a.next_pos.Count == b.next_pos.Count)
					{
						var d1 = Vector2.Distance(node.pos, a.pos);
						var d2 = Vector2.Distance(node.pos, b.pos);
						if (d1 >= d2)
						{
							return -1;
						}

						return 1;
					}

					if (a.next_pos.Count >= b.next_pos.Count)
					{
						return -1;
					}

					return 1;
				});
				if (node.next_pos[0].type == MapEdPointType.X_REWARD)
				{
					is_link_reward = true;
					break;
				}
				DeLinkNode(node, node.next_pos[0]);
			}

			if (node.type != MapEdPointType.X_REWARD && !is_link_reward)
			{
				home_list.Add(node);
			}
		}

		// Home is a random candidate. The rest are ordered nearest first by straight distance to
		// it, with the difference truncated to int, so nodes less than a unit apart tie.
		var home_node = home_list[UnityEngine.Random.Range(0, home_list.Count)];
		home_node.type = MapEdPointType.X_HOME;
		home_list.Remove(home_node);

		//安排其他节点摆放
		home_list.Sort((lhs, rhs) =>
		{
			//距离主城从近到远排列
			return (int) (Vector2.Distance(home_node.pos, lhs.pos) - Vector2.Distance(home_node.pos, rhs.pos));
		});

		// The X_RES closest candidates become resources.
		for (int i = 0; i < dic_node[MapEdPointType.X_RES]; i++)
		{
			home_list[0].type = MapEdPointType.X_RES;
			home_list.RemoveAt(0);
		}

		int count_boss = dic_node[MapEdPointType.X_BOSS];
		// Bosses are taken from the far end of the list, skipping nodes linked to a reward.
		for (var i = home_list.Count - 1; i >= 0 && count_boss > 0; --i)
		{
			var is_link_reward = false;
			foreach (var p in home_list[i].next_pos)
			{
				if (p.type == MapEdPointType.X_REWARD)
				{
					is_link_reward = true;
					break;
				}
			}

			if (is_link_reward)
			{
				continue;
			}

			var bossNode = home_list[i];
			bossNode.type = MapEdPointType.X_BOSS;
			home_list.Remove(bossNode);
			count_boss -= 1;
		}

		// Events come at random from what remains; untouched candidates stay X_MONSTER.
		for (int i = 0; i < dic_node[MapEdPointType.X_EVENT]; i++)
		{
			var node = home_list[UnityEngine.Random.Range(0, home_list.Count)];
			node.type = MapEdPointType.X_EVENT;
			home_list.Remove(node);
		}
	}

	/// <summary>
	/// Paints land: a ragged disc per node, roads along links, then an inner road-textured zone.
	/// Existing tiles are cleared first, so this must run before GenTerrain and CreateDropNode.
	/// </summary>
	public void GenPath()
	{
		design.ClearTiles();
		open_nodes.Clear();
		// Disc offsets use radius round(land_size) for ordinary nodes and round(land_size/2) for
		// DROP nodes. With land_size 7 that is 7 and 4, since Mathf.RoundToInt rounds 3.5 to the
		// even 4.
		var core = RTSTools.Inctor2_Helper.GetCircle((int) (Mathf.RoundToInt(land_size)));
		var core_small = RTSTools.Inctor2_Helper.GetCircle((int) (Mathf.RoundToInt(land_size/2)));
		foreach (var point in design.points)
		{
			var p = new Inctor2(point.pos);
			List<Inctor2> area;
			// DROP nodes get the small disc and stay out of open_nodes, so no road is drawn to or
			// from them.
			if (point.type == MapEdPointType.DROP)
			{
				area = core_small;
			}
			else
			{
				area = core;
				open_nodes.Add(point);
			}
		   
			
			for (var i = 0; i < area.Count; ++i)
			{
				foreach (var d in Inctor2.DIRS)
				{
					// Each neighbour cell just outside the disc is added with 30% chance,
					// roughening the rim.
					var tile = area[i] + d;
					if(area.Contains(tile)){
						continue;
					}
					if(UnityEngine.Random.value>=0.3f){
						continue;
					}
					AddTile(tile + p, tex_ground);
				}
				AddTile(area[i] + p, tex_ground);
			}
		}

		// Each node draws roads only to neighbours still in the pool and then leaves it, so each
		// link is drawn once.
		while (open_nodes.Count > 0)
		{
			var node = open_nodes[0];
			var p1 = new Inctor2(node.pos);
			foreach (var tar in node.next_pos)
			{
				var p2 = new Inctor2(tar.pos);
				if(!open_nodes.Contains(tar)){
					continue;
				}
				// GetLine yields the road's cells at path_width; the cells just outside get the
				// same 30% roughening.
				var line = RTSTools.Inctor2_Helper.GetLine(node.pos,
					tar.pos, path_width);
				foreach (var pos in line)
				{
					foreach (var d in Inctor2.DIRS)
					{
						var tile = pos + d;
						if(line.Contains(tile)){
							continue;
						}
						if(UnityEngine.Random.value>=0.3f){
							continue;
						}
						AddTile(tile, tex_ground);
					}
					AddTile(pos, tex_ground);
				}
			}
			open_nodes.RemoveAt(0);
		}

		// Tiles whose eva is GROUND are eroded inward three times, each pass removing border cells
		// with falling chance (0.9, 0.7, 0.5). What survives gets tex_path, inset from the land's
		// edge.
		var mountain_black_board = new Dictionary<Inctor2,bool>();
		
		foreach (var p in design.tiles)
        {
            if (design.tiles[p.Key].eva == MapDesignTileEva.GROUND)
            {
                mountain_black_board.Add(p.Key, false);
            }
        }
		ZoneErosion(mountain_black_board,.9f);
        ZoneErosion(mountain_black_board,.7f);
        ZoneErosion(mountain_black_board,.5f);
		foreach (var p in mountain_black_board.Keys)
        {
            AddTile(p, tex_path);
        }
	}
        
    /// <summary>
    /// Removes border cells of area (those with any Inctor2.DIRS neighbour missing), each with
    /// probability rate. Border cells are collected before any removal, so a pass peels one layer
    /// and never changes the dictionary while enumerating it.
    /// </summary>
    private void ZoneErosion(Dictionary<Inctor2, bool> area,float rate = 1)
    {
	    var keys_erase = new List<Inctor2>();
	    foreach (var tile in area.Keys) 
	    {
	        foreach(var p in Inctor2.DIRS)
	        {
	            var pos = tile+p;
	            if(!area.ContainsKey(pos)){
	                keys_erase.Add(tile);
	                break;
	            }
	        }
	    }
	    foreach (var k in keys_erase)
	    {
	        if (Random.value < rate)
	        {
		        area.Remove(k);
	        }
	    }
    }
	/// <summary>
	/// Fills every empty cell of the origin-centred map rectangle with gradient noise: a positive
	/// value gives ground under mountain, otherwise void. Cells painted by GenPath keep their
	/// tiles.
	/// </summary>
	public void GenTerrain()
	{
		// Lattice spacing in cells. Example: a 116 by 100 map with dark_white_scale 5 gives 100/5
		// + 1 = 21, and half-extents (116/21)/2 + 2 = 4 and (100/21)/2 + 2 = 4, so gradients cover
		// lattice -4..4 on both axes.
		var noise_scale = (int) (Mathf.Min(design.map_size_x, design.map_size_y) / dark_white_scale) + 1;
		var nosie_lenth_x = (int) (design.map_size_x / noise_scale / 2) + 2;
		var nosie_lenth_y = (int) (design.map_size_y / noise_scale / 2) + 2;
		Dictionary<Inctor2, Vector2> lib = new Dictionary<Inctor2, Vector2>();
		
		for (var i = -nosie_lenth_x; i <= nosie_lenth_x; ++i)
		{
			for (var j = -nosie_lenth_y; j <= nosie_lenth_y; ++j)
			{
				// One random gradient of length at most 1 per lattice point.
				var p = UnityEngine.Random.insideUnitCircle;
				lib.Add(new Inctor2(i, j), p);
			}
		}
		for (var i = -design.map_size_x / 2; i <= design.map_size_x / 2; ++i)
		{
			for (var j = -design.map_size_y / 2; j <= design.map_size_y / 2; ++j)
			{
				var p = new Inctor2(i, j);
				if(design.tiles.ContainsKey(p)){
					continue;
				}
				// With spacing 21, x from -58 to 58 uses lattice cells floor(-58/21) = -3 up to
				// floor(58/21) + 1 = 3, inside the generated lattice thanks to its +2 margin.
				var pi = Mathf.FloorToInt(1f * i / noise_scale);
				var pj = Mathf.FloorToInt(1f * j / noise_scale);
				// fb is the cell's lower-left lattice corner, fc lower-right, fa upper-left, fd
				// upper-right.
				var fa = new Inctor2(pi, pj + 1);
				var fb = new Inctor2(pi, pj);
				var fc = new Inctor2(pi + 1, pj);
				var fd = new Inctor2(pi + 1, pj + 1);

				var ga = (p - fa * noise_scale).toVector();
				var gb = (p - fb * noise_scale).toVector();
				var gc = (p - fc * noise_scale).toVector();
				var gd = (p - fd * noise_scale).toVector();

				var dot_a = Vector2.Dot(lib[fa], ga);
				var dot_b = Vector2.Dot(lib[fb], gb);
				var dot_c = Vector2.Dot(lib[fc], gc);
				var dot_d = Vector2.Dot(lib[fd], gd);

				// t is the position inside the lattice cell in 0..1, eased by Fade before bilinear
				// blending of the four corner dot products.
				var t = (p - fb * noise_scale).toVector() / noise_scale;
				t.x = Fade(t.x);
				t.y = Fade(t.y);
				var value = Mathf.Lerp(Mathf.Lerp(dot_b, dot_c, t.x), Mathf.Lerp(dot_a, dot_d, t.x), t.y);
				if (value > 0)
				{
					//黑白噪点
					AddTile(p, tex_ground);
					// Mountain is drawn on top of ground, so the cell carries both textures.
					AddTile(p, tex_moutain);
				}
				else
				{
					AddTile(p, tex_void);
				}
			}
		}
	}

	/// <summary>
	/// Renders a terrain colour mask at color_accuracy pixels per tile. It is white, with
	/// color_of_mask wherever ShouldPaint holds, then blurred color_size times with the 3 by 3
	/// gosh_matrix kernel. The result replaces the contents of design.dic_color_terrain under
	/// TexType.GROUND.
	/// </summary>
	public void GenColorMask()
	{
		design.dic_color_terrain.Clear();
		var center = new Vector2(design.map_size_x / 2f, design.map_size_y / 2f);
		var x = design.map_size_x * color_accuracy;
		var y = design.map_size_y * color_accuracy;
		Texture2D tex = new Texture2D((int) x, (int) y);
		Color[] array = tex.GetPixels();
		for (var i = 0; i < array.Length; ++i)
		{
			array[i] = Color.white;
		}

		for (var i = 0; i < x; ++i)
		{
			for (var j = 0; j < y; ++j)
			{
				// Pixel to tile example: with a map 116 wide and accuracy 2, pixel column 0 maps
				// to 1 + floor(0 - 58) = -57.
				var tile = new Inctor2(1 + Mathf.FloorToInt((float) i / color_accuracy - center.x),
					1 + Mathf.FloorToInt((float) j / color_accuracy - center.y));
				if (!ShouldPaint(tile))
				{
					continue;
				}

				var p = new Inctor2(i, j);
				if (p.x < 0 || p.y < 0 || p.x >= x || p.y >= y)
				{
					continue;
				}

				var index = p.x + p.y * tex.width;
				array[index] = color_of_mask;
			}
		}

		int count = color_size;
		Color[] gosh_array = new Color[array.Length];
		// Flat-index offsets of the 3 by 3 neighbourhood, row by row, in gosh_matrix order;
		// offsets outside the array are skipped.
		int[] keys = new int[]
		{
			//行*宽+偏量
			-1 - tex.width, -tex.width, 1 - tex.width,
			-1, 0, 1,
			-1 + tex.width, tex.width, 1 + tex.width
		};

		// Each pass writes into gosh_array and copies back, so every pixel reads the previous
		// pass's values; alpha is forced to 1.
		while (count > 0)
		{
			--count;
			for (var i = 0; i < x; ++i)
			{
				for (var j = 0; j < y; ++j)
				{
					int index = i + j * tex.width;
					Color origin = Color.black;
					for (var k = 0; k < keys.Length; ++k)
					{
						int addr = index + keys[k];
						if (addr >= 0 && addr < array.Length)
						{
							origin += gosh_matrix[k] * array[addr];
						}
					}

					origin.a = 1;
					gosh_array[index] = origin;
				}
			}

			gosh_array.CopyTo(array, 0);
		}

		tex.SetPixels(array);
		tex.Apply();
		design.dic_color_terrain.Add(tex, TexType.GROUND);
	}

	/// <summary>
	/// Missing tiles never paint and WALL tiles always do. Other tiles paint when any existing
	/// DIRS8 neighbour is NONE or WALL, so the mask covers walls plus a one-tile rim beside walls
	/// or NONE cells.
	/// </summary>
	private bool ShouldPaint(Inctor2 tile)
	{
		if (!design.tiles.ContainsKey(tile))
		{
			return false;
		}

		if (design.tiles[tile].eva == MapDesignTileEva.WALL)
		{
			return true;
		}

		foreach (var p in Inctor2.DIRS8)
		{
			var p2 = p + tile;
			if (!design.tiles.ContainsKey(p2))
			{
				continue;
			}

			if (design.tiles[p2].eva == MapDesignTileEva.GROUND)
			{
				continue;
			}

			if (design.tiles[p2].eva == MapDesignTileEva.NONE || design.tiles[p2].eva == MapDesignTileEva.WALL)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Quintic ease 6x^5 - 15x^4 + 10x^3: 0 at 0, 0.5 at 0.5 and 1 at 1, with zero slope at both
	/// ends so blended noise has no creases along lattice lines.
	/// </summary>
	private float Fade(float x)
	{
		return x * x * x * (x * (x * 6 - 15) + 10);
	}

	/// <summary>
	/// An open edge of the LinkNodes mesh: node_a and node_b stay fixed, target is its best third
	/// node so far, and value is that node's angle between a and b.
	/// </summary>
	private class SideData
	{
		//固定点
		public MapDesignPos node_a, node_b;

		//遍历点中值最大的点
		public MapDesignPos target;

		//上一个点
		public MapDesignPos target_last;

		//value值取至targer (A,T, B)构成的夹角角度值，角度越大，value越大
		public float value;

		public SideData(MapDesignPos a, MapDesignPos b, MapDesignPos last = null)
		{
			node_a = a;
			node_b = b;
			target_last = last;
			target = null;
			value = float.MinValue;
		}

		public void Reset()
		{
			target = null;
			value = float.MinValue;
		}

		public bool UpdateValue(MapDesignPos tar)
		{
			var new_value = GetTargetValue(node_a.pos, node_b.pos, tar.pos);
			// Ends and the far-side node are skipped. With target_last set, a candidate must lie
			// strictly on the opposite side of line a–b; a zero or same-signed angle product
			// rejects it.
			if (tar == node_a || tar == node_b || tar == target_last)
			{
				return false;
			}
			if (target_last != null)
			{
				var a = node_b.pos - node_a.pos;
				var b = target_last.pos - node_a.pos;
				var c = tar.pos - node_a.pos;
				if (Vector2.SignedAngle(a, b) * Vector2.SignedAngle(a, c) >= 0.0f)
				{
					return false;
				}
			}
			// A wider angle raises value even if the node is rejected just below, so a node
			// already closing a triangle on this edge blocks narrower candidates and can leave
			// target null.
			if (new_value > value)
			{
				target = null;
				value = new_value;
			}

			// Linked to both ends already means this triangle exists.
			if (tar.next_pos.Contains(node_a) && tar.next_pos.Contains(node_b))
			{
				return false;
			}
			
			if (new_value == value)
			{
				target = tar;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Angle at target between the directions to a and b, from 0 to 180 degrees.
		/// </summary>
		public float GetTargetValue(Vector2 a, Vector2 b, Vector2 target)
		{
			var v_tar_a = target - a;
			var v_tar_b = target - b;
			return Vector2.Angle(v_tar_a, v_tar_b);
		}
	}
	/// <summary>
	/// Links are symmetric and never duplicated, so repeating a call is harmless.
	/// </summary>
	private void LinkNode(MapDesignPos a, MapDesignPos b)
	{
		if (!a.next_pos.Contains(b))
		{
			a.next_pos.Add(b);
		}
		if (!b.next_pos.Contains(a))
		{
			b.next_pos.Add(a);
		}
	}

	/// <summary>
	/// Removes the link in both directions; a missing link is simply not found by List.Remove.
	/// </summary>
	private void DeLinkNode(MapDesignPos a, MapDesignPos b)
	{
		a.next_pos.Remove(b);
		b.next_pos.Remove(a);
	}

	/// <summary>
	/// An empty texture name does nothing, so a blank tex_* field just skips that layer. Otherwise
	/// the tile is created on first use and tex is drawn onto it.
	/// </summary>
	private void AddTile(Inctor2 pos, string tex)
	{
		if (string.IsNullOrEmpty(tex))
		{
			return;
		}
		if (!design.tiles.ContainsKey(pos))
		{
			var tile = new MapDesignTile();
			tile.pos = pos;
			design.tiles.Add(pos, tile);
		}
		design.tiles[pos].DrawValue(tex, TerrainToolOp.DRAW);
	}

	/// <summary>
	/// Erases every WALL-type texture from an existing tile. The keys are copied first so the loop
	/// is not enumerating data while DrawValue changes it.
	/// </summary>
	private void RemoveMountain(Inctor2 pos)
	{
		if (!design.tiles.ContainsKey(pos))
		{
			return;
		}
		var list = design.tiles[pos].data.Keys.ToArray();
		foreach (var key in list)
		{
			if (GlobalTerrain.dic_tex[key].tex_type == TexType.WALL)
			{
				design.tiles[pos].DrawValue(key, TerrainToolOp.ERASE);	
			}
		}
	}

	/// <summary>
	/// First unlinked node in pool order; after SortByOuter that is the outermost one. Logs an
	/// error and returns null if every node has links.
	/// </summary>
	private MapDesignPos GetAlleyNode()
	{
		for (int i = 0; i < open_nodes.Count; i++)
		{
			if (open_nodes[i].next_pos.Count <= 0)
			{
				return open_nodes[i];
			}
		}

		Debug.LogError("不存在单通道节点，请检查逻辑是否存在错误。");
		return null;
	}
	// 选择连接
	public void Scan_LinkAndSpecializeNodes(Dictionary<MapEdPointType, int> dic_node)
	{
		// Resets every node to unlinked X_SP. It then grows reward and drop leaves from the
		// outermost nodes and extends each leaf into a chain (NodePathData) that steers straight
		// ahead and merges with other chains. Finally it adds links near leaves and picks home,
		// resources by step count, bosses far away, events and monsters.
		open_nodes.Clear();

		foreach (var point in design.points)
		{
			open_nodes.Add(point);
			point.type = MapEdPointType.X_SP;
			point.next_pos.Clear();
		}

		var list_path = new List<NodePathData>();
		SortByOuter();
		// Makes count leaves of a type. Each takes the outermost unlinked node and links it to the
		// nearest pool node that is neither that type nor linked to one. A leaf whose anchor is
		// already some path's tip joins that path's closed list; otherwise a new path starts, and
		// it and each existing path close each other's leaves.
		System.Action<int, MapEdPointType, System.Action<MapDesignPos>> func_produce = (count, type, cb_gen) =>
		{
			for (int i = 0; i < count; i++)
			{
				var node = GetAlleyNode();
				open_nodes.Remove(node);
				var end = GetClosetNode(node, type);//得到离这个点最近的点
				node.type = type;//对这个node赋种类属性（奖励、怪物等）
				LinkNode(node, end);

				var eq = false;
				foreach (var p in list_path)
				{
					if (p.open_node[p.open_node.Count - 1] == end)
					{
						p.close_node.Add(node);
						eq = true;
						break;
					}
				}

				if (!eq)
				{
					var new_path = new NodePathData(node, end);
					foreach (var p in list_path)
					{
						p.close_node.Add(node);
						new_path.close_node.Add(p.close_node[0]);
					}

					list_path.Add(new_path);
				}

				cb_gen?.Invoke(node);
			}

		};
		
		if (dic_node.ContainsKey(MapEdPointType.X_REWARD))
		{
			func_produce.Invoke(dic_node[MapEdPointType.X_REWARD], MapEdPointType.X_REWARD, null);
		}

		if (dic_node.ContainsKey(MapEdPointType.DROP))
		{
			// Drops are pulled to exactly 1.5 land_size from their anchor along their original
			// bearing, 10.5 units with land_size 7.
			func_produce.Invoke(dic_node[MapEdPointType.DROP], MapEdPointType.DROP, drop =>
			{
				var next_node = drop.next_pos[0];
				drop.pos = next_node.pos + (drop.pos - next_node.pos).normalized * land_size * 1.5f;
			});
		}

		// Each round extends every path from its tip; a path drops out once only its root is left
		// open.
		while (list_path.Count > 0)
		{
			for (var i = list_path.Count - 1; i >= 0; i--)
			{
				var path = list_path[i];
				if (path.open_node.Count <= 1)
				{
					list_path.RemoveAt(i);
					continue;
				}

				var node = path.open_node[path.open_node.Count - 1];
				// dir points from the tip back toward the node before it, so a candidate straight
				// ahead makes an angle of 180.
				var dir = path.open_node[path.open_node.Count - 2].pos - node.pos;//获取方向

				var max_score = float.MinValue;
				MapDesignPos target = null;
				foreach (var node2 in open_nodes)
				{
					// Candidates may be shared with other paths; only this path's own open and
					// closed nodes are excluded.
					if (node == node2 || path.open_node.Contains(node2) || path.close_node.Contains(node2))
					{
						continue;
					}

					// A candidate sharing a neighbour with the tip would close a triangle, so it
					// is skipped.
					var is_pass = false;
					foreach (var back in node.next_pos)
					{
						if (node2.next_pos.Contains(back))
						{
							is_pass = true;
							break;
						}
					}

					if (is_pass)
					{
						continue;
					}

					var dis = node2.pos - node.pos;
					// Get_NodeScore trades angle for distance. Example: a node 20 away straight
					// ahead scores 180/18 - 20 = -10, the same as one 15 away at 90°, 5 - 15.
					var score =Get_NodeScore(dis.magnitude, Vector2.Angle(dir,dis));
					if (!(score > max_score))
					{
						continue;
					}
                    
					// Leaves the node alone if some path, this one included, reaches it more than
					// 5 points better from its nearest open node.
					var eq = true;
					foreach (var s in list_path)
					{
						if (s.GetClosetScore(node2) > score+5)
						{
							eq = false;
							break;
						}
					}
					if(!eq){
						continue;
					}
					target = node2;
					max_score = score;
				}

				// Stuck: the tip moves to the closed list, so next round the node before it tries
				// again.
				if (target == null)
				{
					path.open_node.Remove(node);
					path.close_node.Add(node);
					continue;
				}


				LinkNode(node, target);
				var close = false;
				// If target is on another path's open chain, this path ends there. Hitting a
				// middle node just closes target here. Hitting that path's tip merges them: this
				// path minus its root leaf is reversed and appended, so the other path continues
				// from the node next to this path's leaf.
				foreach (var p in list_path)
				{
					if(p == path)
						continue;
					if (p.open_node.Contains(target))
					{
						close = true;
						//close
						if(target != p.open_node[p.open_node.Count - 1]){
							break;
						}
						//open->open
						path.open_node.RemoveAt(0);
						path.open_node.Reverse();
						p.open_node.AddRange(path.open_node);
						p.close_node.AddRange(path.close_node);
						list_path.Remove(path);
						break;
					}
				}

				if (close)
				{
					path.close_node.Add(target);
				}
				else
				{
					path.open_node.Add(target);
				}
			}
		}

		// Nodes next to a reward or drop with fewer than 3 links gain one link to the nearest pool
		// node not yet linked to them; nodes still X_SP become home candidates.
		var home_list = new List<MapDesignPos>();
		foreach (var node in open_nodes)
		{
			var is_close = false;
			foreach (var p in node.next_pos)
			{
				if (p.type == MapEdPointType.X_REWARD || p.type == MapEdPointType.DROP)
				{
					is_close = true;
					break;
				}
			}

			if (is_close)
			{
				if (node.next_pos.Count < 3)
				{
					float new_dis = float.MaxValue;
					MapDesignPos new_pos = null;
					foreach (var new_net in open_nodes)
					{
						if (new_net == node)
						{
							continue;
						}
						
						if (node.next_pos.Contains(new_net))
						{
							continue;
						}

						var dz = Vector2.Distance(new_net.pos, node.pos);

						if (dz < new_dis)
						{
							new_dis = dz;
							new_pos = new_net;
						}
					}

					if (new_pos != null)
					{
						LinkNode(node, new_pos);
					}
				}
			}

			if (node.type == MapEdPointType.X_SP)
			{
				home_list.Add(node);
			}
		}

		// Shuffled, then the first candidate not next to a DROP or X_REWARD node becomes home.
		ListRandom(home_list);
		MapDesignPos home_node = null;
		for(int i=0;i< home_list.Count;i++)
		{			
			bool valid=true;
			foreach(var p in home_list[i].next_pos){
				if(p.type != MapEdPointType.DROP && p.type != MapEdPointType.X_REWARD){
					continue;
				}
				valid = false;
				break;
			}
			if(valid){	
				home_node = home_list[i];
				home_node.type = MapEdPointType.X_HOME;
				break;
			}
		}
		home_list.Remove(home_node);
		// The i-th resource goes to a candidate exactly i + 1 steps from home, searched from the
		// list's end; if none matches, that resource is not placed. From here on open_nodes serves
		// as GetStep's visited list.
		for (var i = 0; i < dic_node[MapEdPointType.X_RES]; i++)
		{
			for (var j = home_list.Count - 1; j >= 0; j--)
			{
				open_nodes.Clear();
				var step = GetStep(home_node, home_list[j], open_nodes);
				if (step == i + 1)
				{
					home_list[j].type = MapEdPointType.X_RES;
					home_list.RemoveAt(j);
					break;
				}
			}
		}

		// Step counts are cached per node because each GetStep call walks every simple path; the
		// sort puts candidates nearest to home first.
		var dic_step_to_home = new Dictionary<MapDesignPos, int>();
		home_list.Sort((lhs, rhs) =>
		{
			int step_lhs;
			if (dic_step_to_home.ContainsKey(lhs))
			{
				step_lhs = dic_step_to_home[lhs];
			}
			else
			{
				open_nodes.Clear();
				step_lhs = GetStep(lhs, home_node, open_nodes);
				dic_step_to_home.Add(lhs, step_lhs);
			}
			
			int step_rhs;
			if (dic_step_to_home.ContainsKey(rhs))
			{
				step_rhs = dic_step_to_home[rhs];
			}
			else
			{
				open_nodes.Clear();
				step_rhs = GetStep(rhs, home_node, open_nodes);
				dic_step_to_home.Add(rhs, step_rhs);
			}

			//距离主城从近到远排列
			return step_lhs - step_rhs;
		});

		// Bosses come from the far end, skipping nodes linked to a reward; events and then
		// monsters are drawn at random from the rest, and leftovers stay X_SP.
		int count_boss = dic_node[MapEdPointType.X_BOSS];
		for (var i = home_list.Count - 1; i >= 0 && count_boss > 0; --i)
		{
			var is_link_reward = false;
			foreach (var p in home_list[i].next_pos)
			{
				if (p.type == MapEdPointType.X_REWARD)
				{
					is_link_reward = true;
					break;
				}
			}

			if (is_link_reward)
			{
				continue;
			}

			var boss_node = home_list[i];
			boss_node.type = MapEdPointType.X_BOSS;
			home_list.Remove(boss_node);
			count_boss -= 1;
		}

		for (int i = 0; i < dic_node[MapEdPointType.X_EVENT]; i++)
		{
			var node = home_list[UnityEngine.Random.Range(0, home_list.Count)];
			node.type = MapEdPointType.X_EVENT;
			home_list.Remove(node);
		}

		for (int i = 0; i < dic_node[MapEdPointType.X_MONSTER]; i++)
		{
			var node = home_list[UnityEngine.Random.Range(0, home_list.Count)];
			node.type = MapEdPointType.X_MONSTER;
			home_list.Remove(node);
		}
	}
	
	/// <summary>
	/// Nearest pool node to source other than itself. With avoid_type, nodes of that type or linked
	/// to one are skipped. Logs an error and returns null when none qualifies.
	/// </summary>
	private MapDesignPos GetClosetNode(MapDesignPos source, MapEdPointType? avoid_type = null)
	{
		float min_dis = float.MaxValue;
		MapDesignPos result = null;
		foreach (var p in open_nodes)
		{
			if (avoid_type != null)
			{
				if (p.type == avoid_type)
				{
					continue;
				}

				var is_linked = false;
				foreach (var p2 in p.next_pos)
				{
					if (p2.type == avoid_type)
					{
						is_linked = true;
						break;
					}
				}

				if (is_linked)
				{
					continue;
				}
			}
			
			if (p == source)
			{
				continue;
			}

			var dis = Vector2.Distance(p.pos, source.pos);
			if (dis < min_dis)
			{
				min_dis = dis;
				result = p;
			}
		}

		if (result == null)
		{
			Debug.LogError("节点池为空，请检查节点数量是否正确。");
		}
		return result;
	}

	/// <summary>
	/// Orders the pool farthest first from its centroid. Distances are compared rounded to int, so
	/// nodes within about half a unit of each other tie.
	/// </summary>
	private void SortByOuter()
	{
		if (open_nodes.Count == 0)
		{
			Debug.LogError("节点池为空，请检查节点数量是否正确。");
		}

		var center = Vector2.zero;
		foreach (var node in open_nodes)
		{
			center += node.pos;
		}

		center /= open_nodes.Count;
		open_nodes.Sort((lhs, rhs) =>
		{
			//距离中心从远到近排列
			return Mathf.RoundToInt(Vector2.Distance(rhs.pos, center) - Vector2.Distance(lhs.pos, center));
		});
	}

	/// <summary>
	/// A growing chain: open_node runs from the root leaf to the current tip, and close_node lists
	/// nodes this chain must not link to, starting with its root.
	/// </summary>
	protected class NodePathData
	{
		public List<MapDesignPos> open_node;
		public List<MapDesignPos> close_node;

		public NodePathData(MapDesignPos root, MapDesignPos next)
		{
			open_node = new List<MapDesignPos>();
			open_node.Add(root);
			open_node.Add(next);

			close_node = new List<MapDesignPos>();
			close_node.Add(root);
		}

		/// <summary>
		/// Score at which this chain could reach node. It uses the chain's nearest open node other
		/// than the root and the narrower angle between node and that node's chain neighbours on
		/// either side. Returns float.MinValue if the chain has only its root.
		/// </summary>
		public float GetClosetScore(MapDesignPos node)
		{
			float min_dis = float.MaxValue;
			MapDesignPos target = null;
			var target_index = 0;
			for (int i = 1; i < open_node.Count; i++)
			{
				var dis = Vector2.Distance(open_node[i].pos, node.pos);
				if (dis < min_dis)
				{
					min_dis = dis;
					target = open_node[i];
					target_index = i;
				}
			}

			if (target != null)
			{
				var angle = Vector2.Angle(open_node[target_index - 1].pos - open_node[target_index].pos, node.pos - open_node[target_index].pos);
				if (target_index + 1 < open_node.Count)
				{
					angle = Mathf.Min(angle, Vector2.Angle(open_node[target_index + 1].pos - open_node[target_index].pos, node.pos - open_node[target_index].pos));
					
				}
				return Get_NodeScore(min_dis, angle);
			}
			
			return float.MinValue;
		}
	}
	
	/// <summary>
	/// 节点拓展公式
	/// </summary>
	/// <param name="distance">点距离</param>
	/// <param name="angle">点裁剪夹角</param>
	/// <returns></returns>
	protected static float Get_NodeScore(float distance, float angle)
	{
		// 180 degrees is worth 10 units of distance.
		return angle/18 - distance;
	}

	/// <summary>
	/// Fewest links from source to target, by depth-first search over simple paths, with path
	/// holding the current branch (added before recursing, removed after). Returns int.MaxValue
	/// when target is unreachable. Example: home–A–B gives GetStep(home, B) = 1 + GetStep(A, B) =
	/// 2.
	/// </summary>
	private int GetStep(MapDesignPos source, MapDesignPos target, List<MapDesignPos> path)
	{
		if (source.next_pos.Contains(target))
		{
			return 1;
		}

		var min_step = int.MaxValue;
		
		path.Add(source);
		foreach (var p in source.next_pos)
		{
			if(path.Contains(p)){
				continue;
			}
			var step = GetStep(p, target, path);
			if (step < min_step)
			{
				min_step = step;
			}
		}

		path.Remove(source);
		if (min_step != int.MaxValue)
		{
			return 1 + min_step;
		}

		return min_step;
	}

	/// <summary>
	/// Shuffles in place by swapping each position with a random position from the whole list,
	/// drawn from the global generator.
	/// </summary>
	public static void ListRandom<T>(List<T> sources)
	{
		var idx = 0;
		for (var i = 0; i < sources.Count; ++i)
		{
			idx = UnityEngine.Random.Range(0, sources.Count);
			if (idx != i)
			{
				var p = sources[i];
				sources[i] = sources[idx];
				sources[idx] = p;
			}
		}
	}
	/// <summary>
	/// 3 by 3 blur weights in the order of the offsets in GenColorMask (corners, edges, centre);
	/// they sum to about 1.
	/// </summary>
	float[] gosh_matrix = new float[]
		{0.0947416f, 0.118318f, 0.0947416f, 0.118318f, 0.147761f, 0.118318f, 0.0947416f, 0.118318f, 0.0947416f};

	/// <summary>
	/// Colour of painted mask pixels before blurring.
	/// </summary>
	public Color color_of_mask = new Color(0xdf / 255f, 0xcd / 255f, 0xb5 / 255f);

	/// <summary>
	/// Mask pixels per tile; color_size below is the number of blur passes.
	/// </summary>
	public int color_accuracy = 2;
	public int color_size = 2;

	/// <summary>
	/// Adds num DROP points beside typed nodes and paints a small ground patch for each, clearing
	/// mountain under it. Candidates are X_MONSTER, X_SP, X_EVENT, X_REWARD and X_RES nodes, and
	/// each pick calls MulWeight with 0.1 on its node before the next draw. Drop points get no
	/// links.
	/// </summary>
	public void CreateDropNode(int num)
	{
		WeightedList<MapDesignPos> wl_chose_pos = new WeightedList<MapDesignPos>();
		foreach (var pos in design.points)
		{
			if (pos.type != MapEdPointType.X_MONSTER && pos.type != MapEdPointType.X_SP && pos.type != MapEdPointType.X_EVENT
			    && pos.type != MapEdPointType.X_REWARD && pos.type != MapEdPointType.X_RES)
			{
				continue;
			}

			wl_chose_pos.Add(pos, 1);
		}

		if (wl_chose_pos.items.Count == 0)
		{
			Debug.LogError("可用节点为空，请检查节点状况");
		}

		var node = RTSTools.Inctor2_Helper.GetCircle((int) (Mathf.RoundToInt(land_size/2)));
		for (int i = 0; i < num; i++)
		{
			var t = wl_chose_pos.Get();
			wl_chose_pos.MulWeight(t,0.1f);
			var dir = UnityEngine.Random.insideUnitCircle.normalized;//扔下去的具体位置
			Inctor2 gt = STG.toGrid(t.pos);//坐标格子化
			// With 70% chance, or when the node has no links, the drop goes land_size out from the
			// node along a random direction turned by the averaged offset from its links;
			// otherwise it goes beside a road.
			if (UnityEngine.Random.value > 0.3 || t.next_pos.Count == 0)
			{
				float offset_angle = 0;
				foreach (var p in t.next_pos)
				{
					var angle = Vector2.SignedAngle(p.pos - t.pos, dir);
					if(angle>0){
						offset_angle+=180-angle;
					}			
					else{
						offset_angle+=-180-angle;
					}
				}

				if(t.next_pos.Count>0){
					offset_angle /= t.next_pos.Count;
				}
				dir = RTSTools.Library.Rotate(dir,offset_angle);
				gt = STG.toGrid(t.pos + dir * land_size);//转为格子坐标

			}
			else
			{
				// Beside a road: a random link direction turned ±90 degrees, placed at the link's
				// midpoint shifted by half of path_width + land_size, 5 units with 3 and 7.
				var t2 = t.next_pos[UnityEngine.Random.Range(0, t.next_pos.Count)];
				dir = RTSTools.Library.Rotate(t2.pos - t.pos, UnityEngine.Random.value > 0.5 ? 90 : -90).normalized;
				gt = STG.toGrid((t2.pos + t.pos + dir * (path_width + land_size)) / 2);
			}

			{
				var drop = new MapDesignPos();
				design.points.Add(drop);
				// The point sits land_size/3 past the patch centre gt along dir.
				drop.pos = gt.toVector() + dir * land_size / 3;
				drop.type = MapEdPointType.DROP;
				foreach (var p in node)
				{
					foreach (var p2 in Inctor2.DIRS)
					{
						var p3 = p + p2;
						if(node.Contains(p3)){
							continue;
						}
						if(UnityEngine.Random.value<0.4f){
							AddTile(p3 + gt, tex_ground);
						}
					}
					var p4 = p + gt;
					RemoveMountain(p4);
					AddTile(p4, tex_ground);
					// Road texture chance falls with distance from the drop point: a cell gets it
					// when value > dist / (land_size / 2). With land_size 7, a cell 1.75 away gets
					// it half the time, and none beyond 3.5 do.
					if (UnityEngine.Random.value > (p4 - drop.pos).magnitude/(land_size/2))
					{
						AddTile(p4, tex_path);
					}
				}
			}
		}
	}
}
