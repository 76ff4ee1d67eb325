using System;
using System.Collections.Generic;
using UnityEngine;

public class Shock : LineBase
{
    public int Generations = 6;
    public float ChaosFactor = 0.15f;
    public LineRenderer lineRenderer;
    public int startIndex;
    public bool orthographic;

    private System.Random RandomGenerator = new System.Random();
    protected List<KeyValuePair<Vector3, Vector3>> segments = new List<KeyValuePair<Vector3, Vector3>>();

    protected override void RenderLine()
    {
        base.RenderLine();

        // Settings are read from res on every render, before Trigger builds the bolt.
        lineRenderer = res.lr;
        Generations = res.lt_segements;
        ChaosFactor = res.lt_chaos;
        // Once ending, the line already drawn is left unchanged.
        if(!ending)
            Trigger();
    }

    protected virtual void Trigger()
    {
        orthographic = Camera.main != null && Camera.main.orthographic;
        startIndex = 0;
        GenerateLightningBolt(from, to, Generations);
        UpdateLineRenderer();
    }


    // via https://stackoverflow.com/a/9605222
    protected void GetPerpendicularVector(ref Vector3 directionNormalized, out Vector3 side)
    {
        // this returns a vector that is perpendicular to the forward vector,
        // without this, the resulting shape after offsetting would look less like lightning
        // and would be more flat

        // special case for directionNormalized = Vector3.zero
        if (directionNormalized == Vector3.zero)
        {
            side = Vector3.right;
            return;
        }

        var x = directionNormalized.x;
        var y = directionNormalized.y;
        var z = directionNormalized.z;
        var fx = Mathf.Abs(x);
        var fy = Mathf.Abs(y);
        var fz = Mathf.Abs(z);

        float a, b, c;

        // Solves dot(side, direction) = 0 for one component with the other two set to 1. The
        // branch tests keep that divisor nonzero. For example, direction (1,0,0) gives (0,1,1),
        // then normalized.
        if (fx >= fy && fy >= fz)
        {
            // x is the dominant axis, least dominant axis is z
            b = 1.0f;
            c = 1.0f;
            a = -(y * b + z * c) / x;
        }
        else if (fy >= fz)
        {
            // y is the dominant axis
            a = 1.0f;
            c = 1.0f;
            b = -(x * a + z * c) / y;
        }
        else
        {
            // z is the dominant axis
            a = 1.0f;
            b = 1.0f;
            c = -(x * a + y * b) / z;
        }

        side.x = a;
        side.y = b;
        side.z = c;
        side.Normalize();
    }

    protected void GenerateLightningBolt(Vector3 start, Vector3 end, int generation)
    {
        // Outside 0..8 nothing is added. The limit of 8 caps a bolt at 256 segments.
        if (generation < 0 || generation > 8)
            return;

        if (orthographic)
        {
            // Z for all points must be the same to avoid artifacts
            start.z = end.z = Mathf.Min(start.z, end.z);
        }

        // Every generation stays in segments. On return startIndex points at the finest one, which
        // callers read.
        segments.Add(new KeyValuePair<Vector3, Vector3>(start, end));

        if (generation == 0)
            return;

        Vector3 randomVector;
        // Kink size scales with bolt length and halves per generation. Length 10 at chaos 0.15
        // gives 1.5, then 0.75, then 0.375.
        var maxOffset = (end - start).magnitude * ChaosFactor;

        while (generation-- > 0)
        {
            // Each pass subdivides only the previous generation's range and appends the next, so
            // on entry startIndex must point at this bolt's root segment.
            var previousStartIndex = startIndex;
            startIndex = segments.Count;

            for (var i = previousStartIndex; i < startIndex; i++)
            {
                start = segments[i].Key;
                end = segments[i].Value;
                var midPoint = (start + end) * 0.5f;
                // adjust the midpoint to be the new generated point along the random vector
                RandomVector(ref start, ref end, maxOffset, out randomVector);
                midPoint += randomVector;
                segments.Add(new KeyValuePair<Vector3, Vector3>(start, midPoint));
                segments.Add(new KeyValuePair<Vector3, Vector3>(midPoint, end));
            }

            maxOffset *= 0.5f;
        }
    }

    protected void RandomVector(ref Vector3 start, ref Vector3 end, float offsetAmount, out Vector3 result)
    {
        // Orthographic offsets stay within ±offsetAmount across the line in XY. Perspective
        // offsets are at least 0.1 × offsetAmount, at a random angle around the line.
        if (orthographic)
        {
            // get a normalized vector that points in the direction of the line
            Vector3 directionNormalized = (end - start).normalized;

            // get a vector that points perpendicular to the line, useful for offsetting start and end points in orthographic mode
            var perpendicular = new Vector3(-directionNormalized.y, directionNormalized.x, directionNormalized.z);

            // calculate a random distance from the midpoint
            var randomDistance =
                (((float)RandomGenerator.NextDouble() * offsetAmount * 2.0f) - offsetAmount) * 1.0f;

            // calculate the result of the new midpoint
            result = perpendicular * randomDistance;
        }
        else
        {
            // get a normalized vector that points in the direction of the line
            Vector3 directionNormalized = (end - start).normalized;

            // get a vector that points perpendicular to the line, useful for offsetting start and end points
            GetPerpendicularVector(ref directionNormalized, out var side);

            // generate side amount based on offset
            var sideAmount = ((float)RandomGenerator.NextDouble() + 0.1f) * offsetAmount;

            // rotate around the line randomly by up to 360 degrees
            var mainAmount = (float)RandomGenerator.NextDouble() * 360.0f;

            // create a rotation quaternion to rotate around the line and then move out by the amount of the offset
            result = Quaternion.AngleAxis(mainAmount, directionNormalized) * side * sideAmount;
        }
    }

    protected void UpdateLineRenderer()
    {
        // Consecutive segments share endpoints, so the line takes the first Key plus every Value:
        // N segments make N+1 points.
        var numSegments = segments.Count > startIndex ? (segments.Count - startIndex) + 1 : 0;
        lineRenderer.positionCount = numSegments;

        if (numSegments < 1)
            return;

        var index = 0;
        lineRenderer.SetPosition(index++, segments[startIndex].Key); // set the first starting point

        for (var i = startIndex; i < segments.Count; i++)
            lineRenderer.SetPosition(index++, segments[i].Value);

        // Clearing here lets the next Trigger start from an empty list at index 0.
        segments.Clear();
    }
}
