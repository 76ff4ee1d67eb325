/*
 * Plain data for one map grid cell: its position, terrain, effect, occupying unit, decoration and
 * flags, with reachable starting as true.
 */
using UnityEngine;

public class StgTile
{
    public Inctor2 pos;
    public MapDesignTileEva terrain_eva;
    public TILE_EFFECT effect;
    public STG_Unit bd;
    public bool temp_occupied;
    public bool power_zone;
    public bool unlocked_by_unit;
    public GameObject deco;
    public bool strong_deco = false;
    public bool reachable = true;
}
