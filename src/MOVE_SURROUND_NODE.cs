/*
 * Surround mover that snaps every orbit centre to the nearest level node. It falls back to the raw
 * position when the level returns an empty node id.
 */
using UnityEngine;

public class MOVE_SURROUND_NODE : MOVE_SURROUND_POS {

    public override void Init(STG_Unit unit_) {
        base.Init(unit_);
        string nodeId = STG.level_data.GetNearestNodeId(unit.transform.position);
        if (nodeId != "") {
            SetSurroundPos(STG.level_data.GetNodePosById(nodeId));
            // Also sets last_surround_pos, so the unit orbits the node at once instead of waiting
            // out the follow delay.
            last_surround_pos = surround_pos;
        }
    }

    public override void SetSurroundPos(Vector3 surroundPos) {
        string nodeId = STG.level_data.GetNearestNodeId(surroundPos);
        if (nodeId != "") {
            surroundPos = STG.level_data.GetNodePosById(nodeId);
            // Skipping an unchanged node avoids re-registering the unit and respacing the same
            // ring.
            if (surround_pos != (Vector2)surroundPos) {
                base.SetSurroundPos(surroundPos);
            }
        } else {
            base.SetSurroundPos(surroundPos);
        }
    }
}
