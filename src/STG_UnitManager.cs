/*
 * Tracks live units in dictionaries used as sets, split by faction (player, monster, soul) and by
 * type (towers, troop), along with a list of player spawners. RegUnitCreate and RegUnitDestoryed
 * keep these sets in step with the tile grid's bd links for buildings and with a cached player
 * population, and they raise create and die events. UpdateFraction re-files a unit whose faction
 * changed. GetUnitWith answers selector queries from the sets.
 */
using System.Collections.Generic;
using UnityEngine;

public class STG_UnitManager : MonoBehaviour
{
    /// <summary>
    /// Only the keys matter and every value is true. Dictionary.Add throws on a key that is already
    /// present, so a unit can be registered only once.
    /// </summary>
    public Dictionary<STG_Unit, bool> all = new Dictionary<STG_Unit, bool>();
    public Dictionary<STG_Unit, bool> player = new Dictionary<STG_Unit, bool>();
    public Dictionary<STG_Unit, bool> monster = new Dictionary<STG_Unit, bool>();
    public Dictionary<STG_Unit, bool> soul = new Dictionary<STG_Unit, bool>();
    public Dictionary<STG_Unit, bool> towers = new Dictionary<STG_Unit, bool>();
    public Dictionary<STG_Unit, bool> troop = new Dictionary<STG_Unit, bool>();

    public List<STG_Unit> player_bd_targets = new List<STG_Unit>();
    public List<STG_Unit> player_spawner = new List<STG_Unit>();

    /// <summary>
    /// 没有进入防御范围的兵
    /// </summary>
    public List<STG_Unit> player_troops = new List<STG_Unit>();

    /// <summary>
    /// Set whenever player membership may have changed; GetTroopPopSum recomputes only while it is
    /// set.
    /// </summary>
    public bool pop_dirty = true;

    public System.Action<STG_Unit> EVENT_UNIT_CREATE;
    public System.Action<STG_Unit> EVENT_UNIT_DIE;

    public int temp_unit_pop;
    int last_player_pop_sum;

    /// <summary>
    /// The recomputed sum is temp_unit_pop plus the pop_cost of each living player unit that has a
    /// cmd, with each cost truncated: costs of 1.5 and 2.5 add 3. temp_unit_pop is read only during
    /// a recompute, so a change to it alone appears after pop_dirty is next set.
    /// </summary>
    public int GetTroopPopSum()
    {
        if (pop_dirty)
        {
            pop_dirty = false;
            last_player_pop_sum = this.temp_unit_pop;
            foreach (var item in player.Keys)
            {
                if (item != null && !item.dead && item.cmd != null)
                {
                    last_player_pop_sum += (int)item.pop_cost;
                }
            }
        }
        return last_player_pop_sum;
    }

    public bool IsPlayerTroopsFull()
    {
        // Counts as full once the sum reaches max_pop, not only when it exceeds it.
        return GetTroopPopSum() >= STG.self.max_pop.value;
    }

    public void RegUnitCreate(STG_Unit u)
    {
        all.Add(u, true);
        // Only player units mark pop_dirty here, because only they enter the player set.
        if (u.fraction == Fraction.PLAYER)
        {
            player.Add(u, true);
            pop_dirty = true;

            //出生橡树
            if (u.unit_data.spawner.value)
            {
                player_spawner.Add(u);
            }
        }
        else if (u.fraction == Fraction.MONSTER)
        {
            monster.Add(u, true);
        }
        else if(u.fraction == Fraction.CORPSE_M || u.fraction == Fraction.CORPSE_P)
        {
            soul.Add(u, true);
        }

        // Faction and type are filed independently, so a unit can sit in one faction set and one
        // type set at once.
        if(u.sd.unit_type == UNIT_TYPE.BD){
            towers.Add(u, true);
        }else if(u.sd.unit_type == UNIT_TYPE.TROOP){
            troop.Add(u, true);
        }
        
        if (u.sd.unit_type == UNIT_TYPE.BD)
        {
            RegBD(u);
        }
        
        // The local event fires before the global one, after every set and tile link is in place.
        if(EVENT_UNIT_CREATE != null)
        {
            EVENT_UNIT_CREATE(u);
        }
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_CREATE?.Invoke(u);
    }

    /// <summary>
    /// Marks the tiles a building covers. Size 1 is bd_pos alone, size 2 runs from bd_pos to bd_pos
    /// + (1,1), and size 3 is the 3×3 block around bd_pos. Each covered tile gets bd set,
    /// temp_occupied cleared and its deco destroyed; any other size marks nothing.
    /// </summary>
    public void RegBD(STG_Unit u)
    {
        switch (u.sd.bd_size)
        {
            case 1:
            if (STG.self.map_manager.dic_tiles.ContainsKey(u.bd_pos))
            {
                STG.self.map_manager.dic_tiles[u.bd_pos].bd = u;
                STG.self.map_manager.dic_tiles[u.bd_pos].temp_occupied = false;
                if(STG.self.map_manager.dic_tiles[u.bd_pos].deco != null)
                {
                    GameObject.Destroy(STG.self.map_manager.dic_tiles[u.bd_pos].deco);
                }
            }
            break;
            case 2:
                for (int n_x = u.bd_pos.x; n_x <= u.bd_pos.x + 1; n_x++)
                {
                    for (int n_y = u.bd_pos.y; n_y <= u.bd_pos.y + 1; n_y++)
                    {
                        Inctor2 key = new Inctor2(n_x, n_y);
                        if (STG.self.map_manager.dic_tiles.ContainsKey(key))
                        {
                            STG.self.map_manager.dic_tiles[key].bd = u;
                            STG.self.map_manager.dic_tiles[key].temp_occupied = false;
                            if(STG.self.map_manager.dic_tiles[key].deco != null)
                            {
                                GameObject.Destroy(STG.self.map_manager.dic_tiles[key].deco);
                            }
                        }
                    }
                }
                break;
            case 3:
                for (int n_x = u.bd_pos.x - 1; n_x <= u.bd_pos.x + 1; n_x++)
                {
                    for (int n_y = u.bd_pos.y - 1; n_y <= u.bd_pos.y + 1; n_y++)
                    {
                        Inctor2 key = new Inctor2(n_x, n_y);
                        if (STG.self.map_manager.dic_tiles.ContainsKey(key))
                        {
                            STG.self.map_manager.dic_tiles[key].bd = u;
                            STG.self.map_manager.dic_tiles[key].temp_occupied = false;
                            if(STG.self.map_manager.dic_tiles[key].deco != null)
                            {
                                GameObject.Destroy(STG.self.map_manager.dic_tiles[key].deco);
                            }
                        }
                    }
                }
                break;
        }
    }

    public void UpdateFraction(STG_Unit u)
    {
        // Only the faction sets change here; towers, troop and player_spawner keep the unit as
        // before.
        player.Remove(u);
        monster.Remove(u);
        soul.Remove(u);
        // Population is marked dirty every time, since the unit may have entered or left the
        // player set.
        pop_dirty = true;
        if (u.fraction == Fraction.PLAYER)
        {
            player.Add(u, true);
        }
        else if (u.fraction == Fraction.MONSTER)
        {
            monster.Add(u, true);
        }
        else if(u.fraction == Fraction.CORPSE_M || u.fraction == Fraction.CORPSE_P)
        {
            soul.Add(u, true);
        }
    }

    public  void RegUnitDestoryed(STG_Unit u)
    {
        // The die event fires before removal, so listeners still find the unit in every set.
        if (EVENT_UNIT_DIE != null)
        {
            EVENT_UNIT_DIE(u);
        }
        // Remove on a missing key is a no-op, so every collection can be cleared without a
        // membership check.
        all.Remove(u);
        player.Remove(u);
        monster.Remove(u);
        soul.Remove(u);
        towers.Remove(u);
        troop.Remove(u);
        player_troops.Remove(u);
        player_spawner.Remove(u);
        pop_dirty = true;

        if (u.sd.unit_type == UNIT_TYPE.BD)
        {
            UnRegBD(u);
        }
    }

    /// <summary>
    /// Uses the same footprints as RegBD but clears bd only on tiles still pointing at this unit,
    /// so a building that has since taken a tile keeps it.
    /// </summary>
    public  void UnRegBD(STG_Unit u)
    {
        switch (u.sd.bd_size)
        {
            case 1:
            if (STG.self.map_manager.dic_tiles.ContainsKey(u.bd_pos) &&
                STG.self.map_manager.dic_tiles[u.bd_pos].bd == u)
            {
                STG.self.map_manager.dic_tiles[u.bd_pos].bd = null;
            }
            break;
            case 2:
                for (int n_x = u.bd_pos.x; n_x <= u.bd_pos.x + 1; n_x++)
                {
                    for (int n_y = u.bd_pos.y; n_y <= u.bd_pos.y + 1; n_y++)
                    {
                        Inctor2 key = new Inctor2(n_x, n_y);
                        if (STG.self.map_manager.dic_tiles.ContainsKey(key) &&
                            STG.self.map_manager.dic_tiles[key].bd == u)
                        {
                            STG.self.map_manager.dic_tiles[key].bd = null;
                        }
                    }
                }
                break;
            case 3:
                for (int n_x = u.bd_pos.x - 1; n_x <= u.bd_pos.x + 1; n_x++)
                {
                    for (int n_y = u.bd_pos.y - 1; n_y <= u.bd_pos.y + 1; n_y++)
                    {
                        Inctor2 key = new Inctor2(n_x, n_y);
                        if (STG.self.map_manager.dic_tiles.ContainsKey(key) &&
                            STG.self.map_manager.dic_tiles[key].bd == u)
                        {
                            STG.self.map_manager.dic_tiles[key].bd = null;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Picks the player or monster set by sel.fr, or all units otherwise. It then keeps towers for
    /// BD, troop for TROOP, or everything for any other type, and builds a new list on each call.
    /// </summary>
    public List<STG_Unit> GetUnitWith(UnitSelector sel)
    {
        Dictionary<STG_Unit, bool> sour = all;
        if(sel.fr == Fraction.PLAYER)
        {
            sour = player;
        }
        else if (sel.fr == Fraction.MONSTER)
        {
            sour = monster;
        }
        List<STG_Unit> list = new List<STG_Unit>();
        foreach (var item in sour.Keys)
        {
            if(sel.type == UNIT_TYPE.BD)
            {
                if (towers.ContainsKey(item))
                {
                    list.Add(item);
                }   
            }
            else if(sel.type == UNIT_TYPE.TROOP)
            {
                if (troop.ContainsKey(item))
                {
                    list.Add(item);
                }   
            }
            else
            {
                list.Add(item);
            }
        }
        return list;
    }

}
