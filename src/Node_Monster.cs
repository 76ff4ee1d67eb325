/*
 * Builds a monster node whose guard strength grows with each node of this kind met in the level:
 * the third one gets +1.0 on enemy_force_mul (0.5 × 2 earlier nodes). Clearing its guards drops a
 * pickable and completes the node.
 */
using UnityEngine;

public class Node_Monster : MapNode
{
    public override void OnPrepare()
    {
        base.OnPrepare();
        CreateIcon();
    }

    public override void CreateGuradUnits()
    {
        enemy_force_mul += 0.5f * STG.level_data.encoutered_res_node;
        STG.level_data.encoutered_res_node++;

        base.CreateGuradUnits();
    }

    public override void OnGuradUnitsDie(STG_Unit u)
    {
        base.OnGuradUnitsDie(u);


        if (u)
            Pickable.GenPickable(u.transform.position);

        completed = true;
    }
}
