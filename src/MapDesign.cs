/*
 * Holds an editable map layout and converts it to and from DynOb text. The layout covers tiles
 * keyed by cell, actors, spawn and region points, linked nodes, units and groups. Load reads VER
 * and hands the root to Load_V1, where each tile lists its texture names joined by '=', or to
 * Load_V2, where tiles form a row-major grid of strings of one-character codes from TILE_DEFS. Any
 * other version loads nothing. Only V2 reads units and groups, mirroring Save_V1 and Save_V2. The
 * loaders clear only tiles and append to the other collections, so call Reset first when
 * reloading.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapDesign
{
	public string empty_tile_name = "VOID";
	public float map_size_x;
    public float map_size_y;
    public float cam_size_x;
    public float cam_size_y;
	public string map_type;
    public string map_stage;
	public string default_visual;
	public MapStandard standard;

    /// <summary>
    /// Keyed by cell position; both loaders use Add, so two entries for the same cell throw.
    /// </summary>
    public Dictionary<Inctor2, MapDesignTile> tiles = new Dictionary<Inctor2, MapDesignTile>();
    public Dictionary<Texture2D, TexType> dic_color_terrain = new Dictionary<Texture2D, TexType>();
	public List<MapDesignActor> actors = new List<MapDesignActor>();
	public List<MapDesignPos> points = new List<MapDesignPos>();
	public Dictionary<string, Vector2> dic_pp = new Dictionary<string, Vector2>();
	public List<MapDesignUnit> units = new List<MapDesignUnit>();
	public List<MapDesignUnitGroup> groups = new List<MapDesignUnitGroup>();
	public Dictionary<string, BluePrintObsData> dic_obs = new Dictionary<string, BluePrintObsData>();// 坐标依赖 (用于重打包处理)   

	/// <summary>
	/// dic_color_terrain is not cleared here.
	/// </summary>
	public void Reset()
    {
        tiles.Clear();
        actors.Clear();
        points.Clear();
        dic_pp.Clear();
        units.Clear();
        groups.Clear();
        dic_obs.Clear();
        empty_tile_name = "VOID";
    }

    public void ClearNodes()
    {
        points.Clear();
    }

    /// <summary>
    /// Keeps every point but empties each one's next_pos links.
    /// </summary>
    public void ClearLink()
    {
        foreach (var item in points)
        {
            item.next_pos.Clear();
        }

    }

    public void ClearTiles()
    {
        tiles.Clear();
    }


    /// <summary>
    /// A missing VER reads as 0, so, like any version other than 1 or 2, it leaves the design
    /// unchanged.
    /// </summary>
    public void Load(string str)
    {
        var root = DynObParser.ParseValueString(str) as DynOb;
        int ver = root.GetKey_Int("VER",0);
        if (ver ==1)
        {
            Load_V1(root);
        }else if(ver ==2)
        {
            Load_V2(root);
        }
    }

    void Load_V1(DynOb root)
    {
        tiles.Clear();
        if (root.HasKey("TILES"))
        {
            var list_tiles = root.GetKey_List("TILES");
            foreach (DynOb data in list_tiles)
            {
                var pos = new Inctor2(data.GetKey_Int("pos_x", 0), data.GetKey_Int("pos_y", 0));
                MapDesignTile tile = new MapDesignTile();
                tile.pos = pos;
                // tex uses the Save_V1 format: each name is followed by '=', and hidden names
                // carry a leading '-'. For example, "grass=-rock=" splits into grass, -rock and an
                // empty last piece, which is skipped, giving grass→0 and rock→1.
                var texs = data.GetKey_String("tex", "").Split('=');
                foreach (var str_tex in texs)
                {
                    if (str_tex.Length <= 0)
                    {
                        continue;
                    }
                    if (str_tex[0] == '-')
                        tile.data.Add(str_tex.Substring(1), 1);
                    else
                        tile.data.Add(str_tex, 0);
                }
                tile.UpdateEvaluation();
                tiles.Add(pos, tile);
            }
        }

        LoadActorAndPoint(root);
    }

	void Load_V2(DynOb root)
	{
		tiles.Clear();
		// Maps the first character of each definition's name to its texture name. An empty name
		// makes name[0] throw, and a repeated character makes Add throw.
		var DIC_TILE_DEFS = new Dictionary<char, string>();
		if (root.HasKey("TILE_DEFS"))
		{
			var list_tile_defs = root.GetKey_List("TILE_DEFS");
			foreach (DynOb data in list_tile_defs)
			{
				string name = data.GetKey_String("name", "");
				string link = data.GetKey_String("link", "");
				DIC_TILE_DEFS.Add(name[0], link);
			}
		}
		int MIN_X = 0;
		int MIN_Y = 0;
		if (root.HasKey("MIN_X"))
		{
			MIN_X = root.GetKey_Int("MIN_X", 0);
		}
		if (root.HasKey("MIN_Y"))
		{
			MIN_Y = root.GetKey_Int("MIN_Y", 0);
		}
		// Falls back to 100 columns when WIDTH is absent; the width must equal the one Save_V2
		// used, or every row is shifted.
		int width = 100;
		if (root.HasKey("WIDTH"))
		{
			width = root.GetKey_Int("WIDTH", 0);
		}
		if (root.HasKey("TILES"))
		{
			var list_tiles = root.GetKey_List("TILES");
			int i = 0;
			foreach (string data in list_tiles)
			{
				// Empty strings are cells without a tile, but i still advances below, so later
				// cells keep their grid index.
				if (data != "")
				{
					// Converts the row-major index to a cell. For example, with WIDTH 3, MIN_X -1,
					// MIN_Y 2 and i = 4, x = 4 % 3 - 1 = 0 and y = 4 / 3 + 2 = 3.
					var pos = new Inctor2(i % width + MIN_X, i / width + MIN_Y);
					MapDesignTile tile = new MapDesignTile();
					tile.pos = pos;
					bool next_invi = false;
					// A '-' marks only the next defined code as hidden (1), and characters missing
					// from DIC_TILE_DEFS are skipped. For example, "-AB" gives A→1 and B→0.
					foreach (var c in data)
					{
						if (c == '-')
						{
							next_invi = true;
						}

						if (DIC_TILE_DEFS.ContainsKey(c))
						{
							if (next_invi)
							{
								tile.data.Add(DIC_TILE_DEFS[c], 1);
								next_invi = false; //恢复成默认值
							}
							else
							{
								tile.data.Add(DIC_TILE_DEFS[c], 0);
							}
						}
					}
					tile.UpdateEvaluation();
					tiles.Add(pos, tile);
				}

				i++;
			}
		}

		LoadActorAndPoint(root);
		LoadUnit(root);
	}

	/// <summary>
	/// Actors and points are appended to the existing lists, and nodes get their next_pos links
	/// rebuilt from the saved ids.
	/// </summary>
	void LoadActorAndPoint(DynOb root)
    {
        if (root.HasKey("ACTORS"))
        {
            var list_actors = root.GetKey_List("ACTORS");
            if (list_actors != null)
            {
                foreach (DynOb data in list_actors)
                {
                    MapDesignActor actor = new MapDesignActor();
                    actor.code_name = data.GetKey_String("name", "");
                    actor.instance_name = data.GetKey_String("ins_name", "");
                    actor.pos = new Vector2(data.GetKey_Float("pos_x", 0), data.GetKey_Float("pos_y", 0));

                    actors.Add(actor);
                }
            }
        }


        if (root.HasKey("POINTS"))
        {
            //先以Node为主，读取Node之间的关系。再将其他点加入。由于关系多对多，无法在一遍里完成
            var list_points = root.GetKey_List("POINTS");
            var dic_node = new Dictionary<string, MapDesignPos>();
            var dic_data_node = new Dictionary<MapDesignPos, List<object>>();
            if (list_points != null)
            {
                foreach (DynOb data in list_points)
                {
                    var type_enum = data.GetKey_String("type", "");
                    //兼容形式

                    MapEdPointType type;
                    // Any type starting with "NODE_TYPE" becomes NODE_ENEMY. Other strings go to
                    // Enum.Parse, which throws on an empty or unknown name, so a point without a
                    // type throws out of Load.
                    if (type_enum.Length >= 9 && type_enum.Substring(0, 9) == "NODE_TYPE")
                    {
                        type = MapEdPointType.NODE_ENEMY;
                    }
                    else
                    {
                        type = (MapEdPointType)System.Enum.Parse(typeof(MapEdPointType), data.GetKey_String("type", ""));
                    }

                    MapDesignPos MDP;
                    // SPAWN and REGION become plain points; every other type is treated as a node
                    // and reads node_id.
                    switch (type)
                    {
                        case MapEdPointType.SPAWN:
                        case MapEdPointType.REGION:
                            MDP = new MapDesignPos();
                            break;
                        case MapEdPointType.NODE_ENEMY:
                        case MapEdPointType.NODE_NORESET:
                        case MapEdPointType.NODE_BATTLEFIELD:
                        case MapEdPointType.NODE_POSITION_READY:
                        case MapEdPointType.NODE_LAND_PAD:
                        case MapEdPointType.NODE_SWITCH:
                        default:
                            var MDN = new MapDesignPos();
                            if (!string.IsNullOrEmpty(MDN.node_id = data.GetKey_String("node_id", "")))
                            {
                                // Only a node with a non-empty, first-seen id is registered for
                                // linking; nodes with empty or repeated ids are still added to
                                // points but get no next_pos.
                                if (!dic_node.ContainsKey(MDN.node_id))
                                {
                                    dic_node.Add(MDN.node_id, MDN);
                                    dic_data_node.Add(MDN, data.GetKey_List("connect"));
                                }
                            }
                            MDP = MDN;
                            break;
                    }
                    MDP.name = data.GetKey_String("name", "");
                    MDP.pos = new Vector2(data.GetKey_Float("pos_x", 0), data.GetKey_Float("pos_y", 0));
                    MDP.radius = data.GetKey_Float("radius", 0);
                    MDP.type = type;
                    points.Add(MDP);
                }

                // All ids are known at this point, so links can target nodes listed later. A
                // connect id with no matching node makes the indexer throw KeyNotFoundException,
                // while empty ids are skipped.
                foreach (var pair in dic_data_node)
                {
                    foreach (string next_node_id in pair.Value)
                    {
                        if (!string.IsNullOrEmpty(next_node_id))
                            pair.Key.next_pos.Add(dic_node[next_node_id]);
                    }
                }
            }
        }       
    }

    /// <summary>
    /// Groups are read before units so each unit can find its group by name; repeated group names
    /// make dic_g.Add throw.
    /// </summary>
    void LoadUnit(DynOb root)
    {
		Debug.Log("开始读取单位信息");
		Debug.Log("读取Group信息");
		var dic_g = new Dictionary<string, MapDesignUnitGroup>();
		if (root.HasKey("GROUPS"))
		{
			var list_groups = root.GetKey_List("GROUPS");
            if (list_groups != null)
            {
                foreach (DynOb data in list_groups)
                {
                    MapDesignUnitGroup group = new MapDesignUnitGroup();
                    group.name = data.GetKey_String("name", "");
                    group.gen_pickable = data.GetKey_Bool("gen_pickable", false);
                    group.wpos = data.GetKey_Vector("wpos");
                    group.rd_unit = data.GetKey_Bool("rd_unit", false);
                    group.radius = data.GetKey_Float("radius", 0);
                    group.force = data.GetKey_Float("force", 0);
                    group.fraction = data.GetKey_Enum("fraction", Fraction.NONE);
                    groups.Add(group);

                    dic_g.Add(group.name, group);
                }
            }
		}
		Debug.Log("读取Unit信息");
		if (root.HasKey("UNITS"))
		{
			var list_units = root.GetKey_List("UNITS");
            if (list_units != null)
            {
                foreach (DynOb data in list_units)
                {
                    MapDesignUnit unit = new MapDesignUnit();
                    unit.wpos = data.GetKey_Vector("wpos");
                    unit.sd_name = data.GetKey_String("sd", "");
                    unit.fraction = data.GetKey_Enum("fraction", Fraction.NONE);
                    unit.station = data.GetKey_Bool("station", true);

                    string g_name = data.GetKey_String("group", "");
                    // A unit naming an unknown group keeps group null but is still added. A
                    // group's units list is filled only here.
                    if (!string.IsNullOrEmpty(g_name))
                    {
                        if (dic_g.ContainsKey(g_name))
                        {
                            unit.group = dic_g[g_name];
                            unit.group.units.Add(unit);
                        }
                    }

                    units.Add(unit);
                }
            }
		}
		Debug.Log("读取单位信息完成");
	}

    /// <summary>
    /// Writes VER 1 with tiles, actors and points; this format leaves out units and groups.
    /// </summary>
    public string Save_V1()
    {
        DynOb root = new DynOb();
        root.SetKey("VER", 1);


        List<object> tiles_root = new List<object>();
        foreach (MapDesignTile md_tile in this.tiles.Values)
        {

            DynOb tile = new DynOb();
            tile.SetKey("pos_x", md_tile.pos.x);
            tile.SetKey("pos_y", md_tile.pos.y);

            // For example, data {grass:0, rock:1} becomes "grass=-rock=", which Load_V1 splits
            // back.
            string text = "";
            foreach (var item in md_tile.data.Keys)
            {
                text += md_tile.data[item] == 1 ? ("-" + item) : item;
                text += "=";
            }


            tile.SetKey("tex", text);



            tiles_root.Add(tile);
        }
        root.SetKey("TILES", tiles_root);

        SaveActorAndPoint(root);

        return DynObParser.ToString(root);
    }


	public string Save_V2()
	{
		DynOb root = new DynOb();
		root.SetKey("VER", 2);
        

		//TileDefs
		Dictionary<string, char> DIC_TILE_DEFS = new Dictionary<string, char>();
		// Codes are handed out in char order ('A', 'B' and so on) as names are first met while
		// scanning rows, so a 27th name gets '['.
		char def_next_index = 'A';

		//确定长宽
		int MIN_X = int.MaxValue;
		int MIN_Y = int.MaxValue;
		int MAX_X = int.MinValue;
		int MAX_Y = int.MinValue;
		foreach (var md_tile in this.tiles.Values)
		{
			if (md_tile.pos.x > MAX_X)
				MAX_X = md_tile.pos.x;
			if (md_tile.pos.y > MAX_Y)
				MAX_Y = md_tile.pos.y;
			if (md_tile.pos.x < MIN_X)
				MIN_X = md_tile.pos.x;
			if (md_tile.pos.y < MIN_Y)
				MIN_Y = md_tile.pos.y;
		}
		// For example, tiles at x = -1, 0 and 1 give width 3, which Load_V2 uses to turn a list
		// index back into x and y.
		int width = MAX_X - MIN_X + 1;
		root.SetKey("MIN_X", MIN_X);
		root.SetKey("MIN_Y", MIN_Y);
		root.SetKey("WIDTH", width);
		List<object> tiles_root = new List<object>();
		// y is the outer loop and x the inner, so the tile at (x, y) lands at index (y - MIN_Y) *
		// width + (x - MIN_X), which Load_V2 inverts.
		for (var y = MIN_Y; y <= MAX_Y; y++)
		{
			for (var x = MIN_X; x <= MAX_X; x++)
			{ 
				if (tiles.ContainsKey(new Inctor2(x, y)))
				{
					var md_tile = tiles[new Inctor2(x, y)];
					string text = "";
					foreach (var item in md_tile.data.Keys)
					{
						// A hidden entry writes '-' right before its code, matching how Load_V2
						// sets and clears next_invi.
						text += md_tile.data[item] == 1 ? ("-") : "";
						if (!DIC_TILE_DEFS.ContainsKey(item))
						{
							DIC_TILE_DEFS.Add(item, def_next_index);
							def_next_index++;
						}
						text += DIC_TILE_DEFS[item];
					}

					tiles_root.Add(text);
				}
				else
				{
					// Empty strings hold the place of missing cells so indexes stay aligned.
					tiles_root.Add("");
				}
			}
		}
		root.SetKey("TILES", tiles_root);


		//root 写入 TILE_DEFS

		List<object> tile_defs_root = new List<object>();
		// Each definition stores the texture name as link and its one-character code as name,
		// which Load_V2 reads back as name[0].
		foreach (var item in DIC_TILE_DEFS.Keys)
		{
			DynOb text_def = new DynOb();
			text_def.SetKey("link", item);
			text_def.SetKey("name", DIC_TILE_DEFS[item].ToString());
			tile_defs_root.Add(text_def);
		}

		root.SetKey("TILE_DEFS", tile_defs_root);
		SaveActorAndPoint(root);
		SaveUnit(root);
		return DynObParser.ToString(root);
	}

	void SaveActorAndPoint(DynOb root)
    {
        List<object> actors_root = new List<object>();
        foreach (var actor in this.actors)
        {
            var a_root = new DynOb();
            a_root.SetKey("name", actor.code_name);
            a_root.SetKey("ins_name", actor.instance_name);
            a_root.SetKey("pos_x", actor.pos.x);
            a_root.SetKey("pos_y", actor.pos.y);


            actors_root.Add(a_root);
        }
        root.SetKey("ACTORS", actors_root);



        List<object> points_root = new List<object>();
        List<MapDesignPos> nodes = new List<MapDesignPos>();
        // SPAWN and REGION points are written at once. All other types are collected as nodes so
        // that every id is assigned before any connect list is written, since links may point to
        // later nodes.
        foreach (var point in this.points)
        {
            switch (point.type)
            {
                case MapEdPointType.SPAWN:
                case MapEdPointType.REGION:
                    var pr = new DynOb();
                    pr.SetKey("name", point.name);
                    pr.SetKey("type", point.type.ToString());
                    pr.SetKey("pos_x", point.pos.x);
                    pr.SetKey("pos_y", point.pos.y);
                    pr.SetKey("radius", point.radius);

                    points_root.Add(pr);
                    break;
                default:
                    var MDN = point;
                    // MDN is the same object as point, so this overwrites the point's node_id with
                    // its save index, for example NODE_0 and NODE_1 in list order.
                    MDN.node_id = "NODE_" + nodes.Count;
                    nodes.Add(MDN);
                    break;
            }

        }
        foreach (var md_node in nodes)
        {
            var pr = new DynOb();
            pr.SetKey("node_id", md_node.node_id);
            pr.SetKey("name", md_node.name);
            pr.SetKey("type", md_node.type.ToString());
            pr.SetKey("pos_x", md_node.pos.x);
            pr.SetKey("pos_y", md_node.pos.y);
            pr.SetKey("radius", md_node.radius);
            List<object> next = new List<object>();
            foreach (var next_node in md_node.next_pos)
            {
                next.Add(next_node.node_id);
            }
            pr.SetKey("connect", next);
            points_root.Add(pr);
        }


        root.SetKey("POINTS", points_root);

    }

	/// <summary>
	/// Units are written before groups, but LoadUnit reads GROUPS first either way. Group
	/// membership is kept only through each unit's group name; the groups' units lists are not
	/// written.
	/// </summary>
	void SaveUnit(DynOb root)
	{
		Debug.Log("开始存储单位信息");
		Debug.Log("存储Unit信息");
		List<object> list_units = new List<object>();
		foreach (var unit in this.units)
		{
			var a_root = new DynOb();
			a_root.SetKey("wpos", unit.wpos);
			a_root.SetKey("sd", unit.sd_name);
			a_root.SetKey("fraction", unit.fraction);
            a_root.SetKey("station", unit.station);
            // A unit without a group gets no group key, which LoadUnit reads as empty and so
            // leaves group null.
            if (unit.group != null) {
				a_root.SetKey("group", unit.group.name);
            }
			list_units.Add(a_root);
		}
		root.SetKey("UNITS", list_units);
		Debug.Log("存储Group信息");
		var list_group = new List<object>();
		foreach (var group in this.groups)
		{
			var a_root = new DynOb();
			a_root.SetKey("name", group.name);
			a_root.SetKey("gen_pickable", group.gen_pickable);
			a_root.SetKey("wpos", group.wpos);
			a_root.SetKey("rd_unit", group.rd_unit);
			a_root.SetKey("radius", group.radius);
			a_root.SetKey("force", group.force);
			a_root.SetKey("fraction", group.fraction);
            list_group.Add(a_root);
		}
		root.SetKey("GROUPS", list_group);
		Debug.Log("存储单位信息完成");
	}
}
