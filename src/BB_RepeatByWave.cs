/*
 * Spawns the next behaviour several times, once for each randomly chosen wave node, then ends
 * without advancing again.
 */
using System.Collections.Generic;
using UnityEngine;

public class BB_RepeatByWave : LevelBehaviour
{
    public override void Do()
    {
        base.Do();

        List<MapNode> rm_list = new List<MapNode>();
        rm_list.AddRange(host.level.wave_nodes);
        
        int maxNum = po.GetAsInt("max_num",host.level.wave_nodes.Count);
        // max_num is capped at the wave node count: with 3 nodes and max_num 5, three copies
        // start.
        maxNum = Mathf.Min(maxNum, host.level.wave_nodes.Count);
        for (int i = 0; i <maxNum; i++)
        {
            LevelBehaviour new_bb = host.StartNextBB();
            if (new_bb == null)
            {
                continue;
            }

            if (i < maxNum - 1)
            {
                new_bb.instant_next = true;
                // All but the last copy are marked instant_next and step bb_ind back, so the next
                // StartNextBB yields the same behaviour again.
                host.bb_ind--;
            }

            int rm_ind = Random.Range(0, rm_list.Count);
            new_bb.attack_source_node =rm_list[rm_ind];
            // Removing the chosen node keeps the copies' source nodes distinct.
            rm_list.RemoveAt(rm_ind);
        }
        End();
    }

    public override void End(bool start_next = true)
    {
        // Passes false, because the loop above has already started the following behaviour.
        base.End(false);
    }
}
