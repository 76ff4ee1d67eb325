/*
 * Adds the node's icon after base preparation.
 */
using UnityEngine;

public class Node_Spawn : MapNode
{
    public override void OnPrepare()
    {
        base.OnPrepare();
        this.CreateIcon();
    }
}
