/*
 * Creates one map node from this script's parameters. The object value is the node id, x and y
 * give its grid position, and ind becomes its boss_ind. The target and wave flags add it to the
 * level's target or wave lists. OnPrepare runs only after those flags are set.
 */
using UnityEngine;

public class QuickTest_Node : QuickTestScript
{
    MapNode node;
    public override void OnStart()
    {
        base.OnStart();

        string id = po.ObjValueAsString();
        bool is_target = po.GetAsBool("target", false);
        bool is_wave = po.GetAsBool("wave", false);
        int i = po.GetAsInt("ind", 0);
        int x = po.GetAsInt("x",0);
        int y = po.GetAsInt("y", 0);

        node = STG.level_data.CreateNode(id, new Inctor2(x,y), null);
        node.boss_ind = i;
        if (is_target)
        {
            STG.level_data.target_nodes.Add(node);
            node.is_target_node = true;
        }
        if (is_wave)
        {
            STG.level_data.wave_nodes.Add(node);
            node.is_wave_node = true;
        }
        node.OnPrepare();

    }

}
