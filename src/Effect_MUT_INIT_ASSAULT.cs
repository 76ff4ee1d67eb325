/*
 * At each level start, launches a boss wave with the "num" value at one random node. The node is
 * picked uniformly from all target nodes and wave nodes together.
 */
using System.Linq;
using UnityEngine;

public class Effect_MUT_INIT_ASSAULT : Effect
{
    public override void OnStart()
    {
        base.OnStart();
        SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_START += OnLevelStart;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_START -= OnLevelStart;
    }

    private void OnLevelStart()
    {
        int count = STG.level_data.target_nodes.Count;
        count += STG.level_data.wave_nodes.Count;
        // The index spans both lists: with 3 target nodes and 2 wave nodes, values 0 to 2 pick a
        // target node and 4 picks wave node 1.
        int val = Random.Range(0, count);
        Vector3 pos;
        if (val < STG.level_data.target_nodes.Count)
        {
            pos = STG.toWP(STG.level_data.target_nodes[val].pos);
        }
        else
        {
            val -= STG.level_data.target_nodes.Count;
            pos = STG.toWP(STG.level_data.wave_nodes[val].pos);
        }

        var num = sd.main.GetAsFloat("num", 0);
        STG.self.bosses.StartWave(num, pos);
    }
}
