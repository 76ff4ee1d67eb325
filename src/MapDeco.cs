/*
 * Places a map design's actors into the scene and records the named ones for later lookup. LoadMap
 * converts each design position with the level's map flip and, when an actor's flip strategy calls
 * for it, places the flipped counterpart instead. PlaceActor spawns the object, links blocking or
 * fragile actors to the map tile under them, parents the object here and adds a minimap icon if
 * the actor uses one. GetActor searches the names that PlaceActor registered.
 */
using UnityEngine;
using System.Collections.Generic;
using static CLEF;
using static ConstData;

public class MapDeco : MonoBehaviour
{
    public List<Tuple<string, GameObject>> named_actors = new List<Tuple<string, GameObject>>();
    public void LoadMap(MapDesign md)
    {
        // The actor table is initialised before any code_name is looked up in Actor.dic_object.
        Actor.InitObjectList();
        foreach (MapDesignActor mda in md.actors)
        {
            Actor target_actor = Actor.dic_object[mda.code_name];
            // Every actor's position is flipped; the strategy only decides which actor is placed
            // there. Actors whose strategy is none of the three below are not placed.
            Vector3 flipped_pos = STG.level_data.GetFlip(mda.pos);
            if (target_actor.actor_flip == ActorFlipStrategy.NO_FLIP)
            {
                PlaceActor(mda.code_name, flipped_pos, mda.instance_name);
            }
            else if (target_actor.actor_flip == ActorFlipStrategy.TWO_WAY)
            {
                bool should_flip = false;
                // TWO_WAY actors switch to their counterpart only for the 90 and 270 degree
                // rotations.
                switch (STG.level_data.map_flip)
                {
                    case MapFlipStrategy.ROT_90:
                    case MapFlipStrategy.ROT_270:
                        should_flip = true;
                        break;
                }
                if (should_flip)
                {
                    PlaceActor(target_actor.flipped_counterpart, flipped_pos, mda.instance_name);
                }
                else
                {
                    PlaceActor(mda.code_name, flipped_pos, mda.instance_name);
                }
            }
            else if (target_actor.actor_flip == ActorFlipStrategy.TWO_WAR_DIA)
            {
                bool should_flip = false;
                // TWO_WAR_DIA actors switch for a vertical flip and for all three rotations; any
                // other map flip keeps the original actor.
                switch (STG.level_data.map_flip)
                {
                    case MapFlipStrategy.V_FLIP:
                    case MapFlipStrategy.ROT_90:
                    case MapFlipStrategy.ROT_180:
                    case MapFlipStrategy.ROT_270:
                        should_flip = true;
                        break;
                }
                if (should_flip)
                {
                    PlaceActor(target_actor.flipped_counterpart, flipped_pos, mda.instance_name);
                }
                else
                {
                    PlaceActor(mda.code_name, flipped_pos, mda.instance_name);
                }
            }
        }
    }

    

    public GameObject PlaceActor(string code_name, Vector3 pos, string ins_name)
    {
        Actor actor = Actor.dic_object[code_name];
        GameObject obj = actor.GenRandomObject(pos);
        if (actor.actor_type == ACTOR_TYPE.BLOCK)
        {
            Inctor2 actor_grid = STG.toGrid(pos);
            //Check tile is not null to avoid gen actor outside the map
            if (STG.self.map_manager.dic_tiles.ContainsKey(actor_grid))
            {
                StgTile tile = STG.self.map_manager.dic_tiles[actor_grid];
                tile.deco = obj;
                tile.strong_deco = true;
            }

        }
        else if (actor.actor_type == ACTOR_TYPE.FRAGILE)
        {
            Inctor2 actor_grid = STG.toGrid(pos);
            // FRAGILE actors are linked the same way but with strong_deco false. Other actor types
            // are not linked to a tile.
            if (STG.self.map_manager.dic_tiles.ContainsKey(actor_grid))
            {
                StgTile tile = STG.self.map_manager.dic_tiles[actor_grid];
                tile.deco = obj;
                tile.strong_deco = false;
            }
        }

        obj.transform.SetParent(this.gameObject.transform);

        // Only non-empty instance names are registered. A repeated name adds a second entry, and
        // GetActor returns the earlier one.
        if (ins_name != null && ins_name != "")
        {
            named_actors.Add(new Tuple<string, GameObject>(ins_name, obj));
        }

        if (actor.use_minimap_icon)
        {
            // The icon is spawned at the same position but is not parented to this object.
            GameObject icon = Instantiate(Resources.Load<GameObject>(actor.minimap_icon));
            icon.transform.position = pos;
        }

        return obj;
    }

    public Actor_Controller GetActor(string ins_name)
    {
        // This is a linear search that returns null when the name is absent.
        foreach (Tuple<string, GameObject> item in named_actors)
        {
            if (item.First == ins_name)
            {
                return item.Second.GetComponent<Actor_Controller>();
            }
        }
        return null;
    }



}
