/*
 * Escort variant of the attack wave whose units follow the whole node path and halt at stops.
 * CreateWithGroup hands the list of node positions to each MOVE_TRAIN mover. Update starts or
 * stops those movers each frame from the moving flag, and raises EVENT_REACH_STATION and a
 * dialogue line when moving turns false. The path line gains one marker per X_STATION node still
 * ahead, and the wave flags itself for deletion once the last node index is reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AttackWave_ESCORT : AttackWave
{
    public Action<AttackWave> EVENT_REACH_STATION;

    /// <summary>
    /// Station markers are reused by their position in this list, and any extras are destroyed
    /// after each redraw.
    /// </summary>
    private List<GameObject> list_mini_station = new List<GameObject>();

    private GameObject station_prefab;
    private bool last_move_state = false;

    public override void UpdateAttackPath()
    {
        base.UpdateAttackPath();

        int station_counter = 0;

        // Reuses the marker at station_counter, or instantiates a new one from the MINI_STATION
        // prefab, which is loaded only on first need.
        void AddStation(Vector3 wpos)
        {
            GameObject go;
            if (list_mini_station.Count <= station_counter)
            {
                //動態資源清單
                if (station_prefab == null)
                {
                    station_prefab = Resources.Load<GameObject>("MINI_STATION");
                }

                go = GameObject.Instantiate(station_prefab);
                list_mini_station.Add(go);
            }
            list_mini_station[station_counter].transform.position = wpos;
            station_counter++;
        }

        if (node_path != null)
        {
            // Scanning starts at now_node_ind, so a station the wave is currently at still gets a
            // marker.
            for (int i = now_node_ind; i < node_path.Count; i++)
            {
                if (STG.level_data.dic_id_node.ContainsKey(node_path[i]))
                {
                    MapDesignPos mdp = STG.level_data.dic_id_node[node_path[i]];
                    if (mdp.type == MapEdPointType.X_STATION)
                    {
                        AddStation(STG.level_data.GetFlip(mdp.pos));
                    }
                }
            }
        }

        // Trims the markers beyond the count used in this pass, working back to front so RemoveAt
        // indices stay valid.
        for (int i = list_mini_station.Count - 1; i >= station_counter; i--)
        {
            GameObject.Destroy(list_mini_station[i]);
            list_mini_station.RemoveAt(i);
        }
    }

    /// <summary>
    /// 每秒更新
    /// </summary>
    public override void UpdateSecond()
    {
        // Unlike the base version, this never searches for a new target. A live target is
        // re-issued every fourth call.
        if (unit_group.units.Count <= 0)
        {
            return;
        }

        if (target != null && !target.dead)
        {
            bug_fix_timer++;

            if (bug_fix_timer > 3f)
            {
                bug_fix_timer = 0;
                SetAttackTarget(target);
            }

        }
    }

    public override void UpdatePos()
    {
        base.UpdatePos();

        // now_node_ind + 1 equal to Count means the last node has been reached. An empty path
        // never matches, because the index starts at 0.
        if (now_node_ind + 1 == node_path.Count)
        {
            tobedel = true;
        }
    }

    public override void CreateWithGroup(UnitGroup group)
    {
        // The train movers receive the node positions as they stand at this call, so node_path is
        // expected to be filled beforehand.
        base.CreateWithGroup(group);

        List<Vector2> list_v2 = new List<Vector2>();
        for (int i = 0; i < node_path.Count; i++)
        {
            list_v2.Add(STG.level_data.GetNodePosById(node_path[i]));
        }

        foreach(STG_Unit u in unit_group.units)
        {
            if(u.move is MOVE_TRAIN)
            {
                (u.move as MOVE_TRAIN).SetUp(list_v2);
            }
        }
    }

    public override void Update()
    {
        base.Update();

        //持續更新移動系統
        foreach (STG_Unit u in unit_group.units)
        {
            if (u.move is MOVE_TRAIN)
            {
                MOVE_TRAIN temp = u.move as MOVE_TRAIN;
                if (moving)
                {
                    temp.StartMove();
                }
                else
                {
                    temp.StopMove();
                }
            }
        }

        // Reacts only to a change of state: going from moving to stopped raises the event and the
        // dialogue, while a restart just records the new state.
        if(last_move_state != moving)
        {
            if (last_move_state == true)
            {
                EVENT_REACH_STATION?.Invoke(this);
                STG.self.ui.dialogue.Show(GlobalLocalization.self.GetLocalizedString("LAVA_ESCORT", "text_station"));
            }

            last_move_state = moving;
        }

    }

}
