/*
 * Moves a unit along a fixed polyline at constant speed, placing it directly from elapsed time
 * instead of steering. SetUp stores the path and gives each member of the unit's group a negative
 * starting time of its group index times GetDelay, so members trail one another on the same track.
 * OnGameUpdate converts time to distance, finds the segment the unit lands on and writes the
 * position there. Time only advances between StartMove and StopMove.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MOVE_TRAIN : Unit_Move {
    private float timetable;
    private const float CHILD_DELAY = 1.3f;
    private bool pause = true;
    public List<Vector2> path = new List<Vector2>();

    private float GetDelay() {
        if (unit.unit_data.move_speed.default_value > 0) {
            // Converts a spacing of 1.3 distance units into seconds. Speed 2 gives 0.65 s, so the
            // member at index 2 starts at -1.3 s.
            return CHILD_DELAY / unit.unit_data.move_speed.default_value;
        } else {
            return CHILD_DELAY;
        }
        
    }

    public void SetUp(List<Vector2> node_path) {
        path = node_path;
        timetable = 0;
        if (unit.unit_group != null) {
            timetable -= GetTimeIndex() * GetDelay();

        }
        StartMove();
    }
    public void StartMove() {
        pause = false;
    }

    public void StopMove() {
        pause = true;
    }

    public override void OnGameUpdate() {
        base.OnGameUpdate();
        int node_idx = 0;
        float dlength = timetable * unit.unit_data.move_speed.default_value;
        float length = 0;
        // Subtracts whole segments until the remaining distance fits inside one. node_idx ends at
        // that segment's start, or at the last node if the distance runs past the path. The path
        // needs at least two points.
        for (int i = 1; i < path.Count; i++) {
            length = UnityEngine.Vector2.Distance(path[node_idx], path[i]);
            if (dlength < length) {
                break;
            } else {
                dlength -= length;
                node_idx = i;
            }
        }
        Vector2 direction = Vector2.zero;
        Vector2 pos = path[node_idx];
        // Past the end, the unit is held GetDelayLength short of the final node, on the last
        // segment.
        if (node_idx == path.Count - 1) {
            //number end
            direction = path[node_idx] - path[node_idx - 1];
            pos = Vector2.Lerp(path[node_idx - 1], path[node_idx], (length - GetDelayLength()) / length);
        } else {
            //numer start
            direction = path[node_idx + 1] - path[node_idx];
            // Vector2.Lerp clamps its factor, so a negative distance, before this member's start
            // time, leaves the unit at path[0].
            pos = Vector2.Lerp(path[node_idx], path[node_idx + 1], dlength / length);
        }
        transform.position = pos;
        actual_velo = direction;
        actual_velo_m = direction.magnitude;
        // When paused the unit is still placed each update, but time stands still.
        if (!pause) {
            timetable += STG.game_delta_time;
            MoveTo(pos);
        }
        
        Sort();
    }
    protected override void Sort() {
        base.Sort();
        Vector3 p = unit.GetLocalBodyCenter();
        p.z = -transform.position.z;
    }
    public int GetTimeIndex() {
        if (unit.unit_group == null) {
            return 0;
        } else {
            return unit.unit_group.units.IndexOf(unit);
        }
    }

    public float GetDelayLength() {
        return GetTimeIndex() * CHILD_DELAY * unit.unit_data.move_speed.default_value;
    }
}
