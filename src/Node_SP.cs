/*
 * A map node that shows its icon on prepare and calls OnDiscover when a PlayerCloseUpChecker,
 * ticked on each update with radius 8 around the node, reports the player close. OnDiscover does
 * nothing here and is meant for subclasses to override.
 */
using UnityEngine;
using static CLEF;
using static ConstData;
using System;

public class Node_SP : MapNode
{
    public PlayerCloseUpChecker checker_node_sp;
    public override void OnPrepare()
    {
        base.OnPrepare();
        
        CreateIcon(true);
        
        checker_node_sp = new PlayerCloseUpChecker
        {
            pos = STG.toWP(pos),
            unit_gen_radius = 8f,
            cb_close_up = new System.Action(OnDiscover)
        };
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        checker_node_sp?.Update();
    }

    public virtual void OnDiscover(){}
}
