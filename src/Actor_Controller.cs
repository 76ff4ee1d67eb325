/*
 * Ties each spawned Actor into the stage's navigation and tile map. SetData binds the asset. For
 * actors with use_passable set while a stage exists, it runs Init to build a collider mesh object,
 * mark the covered tiles as ground and register as an occupier. It then applies the initial
 * passable state, either at once or after the level-prepared event. Passable and UnPassable switch
 * the nav area, through per-cell SetArea for unshaped actors or through the NavMeshModifier for
 * shaped ones, and then flag the navmesh dirty. DoOccupy, from IOccupier, clears unlocked_by_unit
 * on covered tiles while the actor is blocked.
 */
using System.Collections.Generic;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
using UnityEngine.AI;

[AddComponentMenu("")]
public class Actor_Controller : MonoBehaviour, IOccupier
{
    [HideInInspector]
    public Actor actor;
    public Animator ani;
    public MulSp msp;

    GameObject go_mesh;
    NavMeshModifier nav_modifier;
    /// <summary>
    /// Set only by Passable and UnPassable; DoOccupy locks tiles only while this is false.
    /// </summary>
    public bool passable;

    public void SetData(Actor act)
    {
        actor = act;
        ani = GetComponentInChildren<Animator>();
        msp = GetComponentInChildren<MulSp>();

        // Actors without use_passable, or spawned with no active stage, get no mesh, no tile edits
        // and no nav changes.
        if (actor.use_passable && STG.self != null)
        {
            Init();
            // During PREPARE the initial state waits for the level-prepared event, whose handler
            // unsubscribes itself. Otherwise the state is applied immediately.
            if (STG.self.game_state == GameState.PREPARE)
            {
                SingletonCMN<GlobalEvent>.self.EVNET_LEVEL_PREPARED += OnSTG_Prepared;
            }
            else
            {
                OnSTG_Prepared();
            }
        }
    }

    public void Init()
    {
        go_mesh = new GameObject(actor.name);
        var mf = go_mesh.AddComponent<MeshFilter>();
        var mc = go_mesh.AddComponent<MeshCollider>();
        Mesh mesh = null;
        // Shape strings other than BOX and CIRCLE leave mesh null, so the filter and collider
        // receive no mesh. CIRCLE uses size_x only, with integer division, so size_x 3 gives
        // radius 1.
        switch (actor.special_shape)
        {
            case "BOX":
                mesh = GetMesh_Box(new Vector2(actor.size_x, actor.size_y));
                break;
            case "CIRCLE":
                mesh = GetMesh_Circle(actor.size_x / 2);
                break;
            default:
                break;
        }
        mf.mesh = mesh;
        mc.sharedMesh = mesh;
        // The mesh object copies the actor's position but is not parented to it, so it does not
        // follow later moves.
        go_mesh.transform.position = transform.position;
        go_mesh.isStatic = true;
        nav_modifier = go_mesh.AddComponent<NavMeshModifier>();
        nav_modifier.overrideArea = true;
        STG.self.navmesh.AddShapeTile(go_mesh);



        // 注册地块类型和占领地块
        Inctor2 lb;
        Inctor2 rt;
        var size = new Vector2(actor.size_x, actor.size_y);
        var center = (Vector2)transform.position;
        // lb and rt come from STG.toRightTopGrid and STG.toLeftBotGrid of the footprint corners;
        // DoOccupy uses the opposite pair. Center and size are then recomputed from those grid
        // cells, so the loops below work in whole cells.
        void CalCornerValue()
        {
            lb = STG.toRightTopGrid(center - size / 2);
            rt = STG.toLeftBotGrid(center + size / 2);

            center = (lb + rt).toVector() / 2;
            size = (rt - lb).toVector();
        }

        if (actor.special_shape == "CIRCLE")
        {
            // The circle's footprint is a size_x square. Cells farther than radius - 1 from the
            // recomputed center are skipped. Example: with lb (0,0) and rt (4,4), the center is
            // (2,2) and the radius is 2, so only (2,2) and its four neighbours at distance 1 pass;
            // (1,1), at about 1.41, is skipped.
            size = Vector2.one * actor.size_x;
            CalCornerValue();
            float radius = size.x / 2;
            for (int x = lb.x; x <= rt.x; x++)
            {
                for (int z = lb.y; z <= rt.y; z++)
                {
                    var p = new Inctor2(x, z);
                    if (Vector2.Distance(center, p.toVector()) > radius - 1)
                        continue;

                    // A missing tile is created as GROUND. An existing WALL tile keeps its type,
                    // and any other type becomes GROUND.
                    if (!STG.self.map_manager.dic_tiles.ContainsKey(p))
                    {
                        var tile = new StgTile();
                        tile.pos = p;
                        tile.terrain_eva = MapDesignTileEva.GROUND;
                        STG.self.map_manager.dic_tiles.Add(p, tile);
                    }
                    else
                    {
                        var tile = STG.self.map_manager.dic_tiles[p];
                        if (tile.terrain_eva != MapDesignTileEva.WALL)
                            tile.terrain_eva = MapDesignTileEva.GROUND;
                    }
                }
            }
        }
        else
        {
            CalCornerValue();
            for (int x = lb.x; x <= rt.x; x++)
            {
                for (int z = lb.y; z <= rt.y; z++)
                {
                    var p = new Inctor2(x, z);

                    // Same tile rule as the circle branch, over every cell from lb to rt
                    // inclusive.
                    if (!STG.self.map_manager.dic_tiles.ContainsKey(p))
                    {
                        var tile = new StgTile();
                        tile.pos = p;
                        tile.terrain_eva = MapDesignTileEva.GROUND;
                        STG.self.map_manager.dic_tiles.Add(p, tile);
                    }
                    else
                    {
                        var tile = STG.self.map_manager.dic_tiles[p];
                        if (tile.terrain_eva != MapDesignTileEva.WALL)
                            tile.terrain_eva = MapDesignTileEva.GROUND;
                    }
                }
            }
        }

        STG.self.map_manager.RegOccupy(this);
    }

    void OnSTG_Prepared()
    {
        // Unsubscribing first means the event runs this handler only once per controller.
        SingletonCMN<GlobalEvent>.self.EVNET_LEVEL_PREPARED -= OnSTG_Prepared;
        if (actor.init_passable)
            Passable();
        else
            UnPassable();
    }

    public void SetSprite(int ind)
    {
        msp?.setSprite(ind, true);
    }

    public void OpenGate()
    {
        ani?.SetBool("open", true);
    }

    public void CloseGate()
    {
        ani?.SetBool("open", false);
    }

    [ContextMenu("UnPassable")]
    public void UnPassable()
    {
        passable = false;
        // Unshaped actors edit navmesh cells directly, using area 3 when monster_passable is set
        // and 1 otherwise. Shaped actors switch the modifier's area on their own mesh object
        // instead.
        if (actor.special_shape == "")
        {
            if (actor.monster_passable)
            {
                ModifyArea(3);
            }
            else
            {
                ModifyArea(1);
            }
        }
        else
        {
            nav_modifier.area = 1;
        }

        // The navmesh is only flagged dirty here, not rebuilt.
        STG.self.navmesh.dirty = true;
    }
    [ContextMenu("Passable")]
    public void Passable()
    {
        passable = true;
        if (actor.special_shape == "")
        {
            ModifyArea(0);
        }
        else
        {
            nav_modifier.area = 0;
        }

        STG.self.navmesh.dirty = true;
    }

    public void ModifyArea(int area_mask)
    {
        // 修改 navmesh 的 wall 掩码
        if (STG.self == null)
        {
            return;
        }
        // cp is the grid cell of the position shifted back by half the size. Example: a 3x2 actor
        // shifts by (1,1), and the loops set cells cp through cp+(2,1).
        var cp = STG.toRightTopGrid(transform.position) - new Inctor2((int)(actor.size_x) / 2, (int)(actor.size_y) / 2);

        for (int x = 0; x < actor.size_x; x++)
        {
            for (int y = 0; y < actor.size_y; y++)
            {
                var dcp = cp + new Inctor2(x, y);
                STG.self.navmesh.SetArea(dcp, area_mask);
            }
        }

    }

    /// <summary>
    /// Rebuilds the footprint with STG.toLeftBotGrid for the lower corner and STG.toRightTopGrid
    /// for the upper one, the reverse of Init. Circles are tested against the full radius rather
    /// than radius - 1. Only tiles that already exist are touched, and only while the actor is not
    /// passable.
    /// </summary>
    public void DoOccupy(STG_MapManager map)
    {
        Inctor2 lb;
        Inctor2 rt;
        var size = new Vector2(actor.size_x, actor.size_y);
        var center = (Vector2)transform.position;
        void CalCornerValue()
        {
            lb = STG.toLeftBotGrid(center - size / 2);
            rt = STG.toRightTopGrid(center + size / 2);

            center = (lb + rt).toVector() / 2;
            size = (rt - lb).toVector();
        }

        if (actor.special_shape == "CIRCLE")
        {
            size = Vector2.one * actor.size_x;
            CalCornerValue();
            float radius = size.x / 2;
            for (int x = lb.x; x <= rt.x; x++)
            {
                for (int z = lb.y; z <= rt.y; z++)
                {
                    var p = new Inctor2(x, z);
                    if (Vector2.Distance(center, p.toVector()) > radius)
                        continue;
                    if (map.dic_tiles.ContainsKey(p) && !passable)
                    {
                        map.dic_tiles[p].unlocked_by_unit = false;
                    }
                }
            }
        }
        else
        {
            CalCornerValue();
            for (int x = lb.x; x <= rt.x; x++)
            {
                for (int z = lb.y; z <= rt.y; z++)
                {
                    var p = new Inctor2(x, z);
                    if (map.dic_tiles.ContainsKey(p) && !passable)
                    {
                        map.dic_tiles[p].unlocked_by_unit = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 根据尺寸生成 Mesh
    /// </summary>
    public static Mesh GetMesh_Box(Vector2 size)
    {
        // 生成 actor 用的 shape
        Vector2 v2 = size / 2;
        Mesh m;
        m = new Mesh();
        // Quad centred on the origin in the XY plane, size/2 out on each side; size (3,2) gives
        // corners at (±1.5, ±1). All normals face -Z.
        m.vertices = new Vector3[] {
            new Vector3( v2.x, v2.y, 0),                    
            new Vector3(-v2.x, v2.y, 0),           
            new Vector3( v2.x,-v2.y, 0),                   
            new Vector3(-v2.x,-v2.y, 0)
        };
        m.triangles = new int[]
        {
            0,2,1,
            2,3,1
        };
        m.uv = new Vector2[]
        {
            new Vector2(1,1),
            new Vector2(0,1),
            new Vector2(1,0),
            new Vector2(0,0)
        };
        m.normals = new Vector3[]
        {
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward,
            -Vector3.forward,
        };

        return m;
    }
    public static Mesh GetMesh_Circle(float radius)
    {
        var m = new Mesh();

        // At least 20 rim vertices, and more once radius exceeds 4; radius 6 gives 30.
        int num = (int)Mathf.Max(20, radius * 5);
        var vertices = new List<Vector3>(num);
        var uv = new List<Vector2>(num);
        var triangles = new List<int>(num - 2);
        var normals = new List<Vector3>(num);

        float angle = 360f / num;
        for (int i = 0; i < num; i++)
        {
            // x uses sin and y uses cos, so vertex 0 sits at the top, (0, radius), and later
            // vertices run clockwise. UVs are the unit sin and cos, so they span -1 to 1.
            vertices.Add(new Vector3(Mathf.Sin(angle * i * Mathf.PI / 180f) * radius, Mathf.Cos(angle * i * Mathf.PI / 180f) * radius));
            uv.Add(new Vector3(Mathf.Sin(angle * i * Mathf.PI / 180f), Mathf.Cos(angle * i * Mathf.PI / 180f)));
            // Fan from rim vertex 0. The i = 0 step adds the zero-area triangle (0,0,1), and i up
            // to num-2 closes the polygon.
            if (i < num - 1)
            {
                triangles.Add(0);
                triangles.Add(i);
                triangles.Add(i + 1);
            }
            normals.Add(-Vector3.forward);
        }

        m.vertices = vertices.ToArray();
        m.uv = uv.ToArray();
        m.triangles = triangles.ToArray();
        m.normals = normals.ToArray();

        return m;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        // Circles draw with size_x / 2 using integer division, matching the radius passed to
        // GetMesh_Circle.
        if (actor.special_shape == "CIRCLE")
        {
            Gizmos.DrawWireSphere(transform.position, actor.size_x / 2);
        }
        else
        {
            Gizmos.DrawWireCube(transform.position, new Vector2(actor.size_x, actor.size_y));
        }
    }
}
