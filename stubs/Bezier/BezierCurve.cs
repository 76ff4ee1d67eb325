// Stand-in for BezierCurve and BezierPoint (Arkham Interactive's Bezier Curve asset, global namespace): points with handles and cubic/quadratic Bezier maths.
using UnityEngine;

public class BezierCurve : MonoBehaviour
{
    public bool close;
    public BezierPoint[] points = new BezierPoint[0];

    public int pointCount { get { return points.Length; } }

    // The point at t (0..1) between two points, through their handles when set.
    public static Vector3 GetPoint(BezierPoint p1, BezierPoint p2, float t)
    {
        if (p1.handle2 != Vector3.zero)
        {
            if (p2.handle1 != Vector3.zero) return GetCubicCurvePoint(p1.position, p1.globalHandle2, p2.globalHandle1, p2.position, t);
            return GetQuadraticCurvePoint(p1.position, p1.globalHandle2, p2.position, t);
        }
        if (p2.handle1 != Vector3.zero) return GetQuadraticCurvePoint(p1.position, p2.globalHandle1, p2.position, t);
        return GetLinearPoint(p1.position, p2.position, t);
    }

    public static Vector3 GetCubicCurvePoint(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, float t)
    {
        t = Mathf.Clamp01(t);
        float u = 1f - t;
        return u * u * u * p1 + 3f * u * u * t * p2 + 3f * u * t * t * p3 + t * t * t * p4;
    }

    public static Vector3 GetQuadraticCurvePoint(Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        t = Mathf.Clamp01(t);
        float u = 1f - t;
        return u * u * p1 + 2f * u * t * p2 + t * t * p3;
    }

    public static Vector3 GetLinearPoint(Vector3 p1, Vector3 p2, float t)
    {
        return p1 + (p2 - p1) * t;
    }
}

public class BezierPoint : MonoBehaviour
{
    public enum HandleStyle { Connected, Broken, None }

    public HandleStyle handleStyle;
    [SerializeField] Vector3 _handle1;
    [SerializeField] Vector3 _handle2;
    public Vector3 position { get { return transform.position; } set { transform.position = value; } }
    public Vector3 localPosition { get { return transform.localPosition; } set { transform.localPosition = value; } }

    // Handles are offsets from the point in its local space; a connected pair stays mirrored.
    public Vector3 handle1
    {
        get { return _handle1; }
        set { _handle1 = value; if (handleStyle == HandleStyle.Connected) _handle2 = -value; }
    }
    public Vector3 handle2
    {
        get { return _handle2; }
        set { _handle2 = value; if (handleStyle == HandleStyle.Connected) _handle1 = -value; }
    }
    public Vector3 globalHandle1 { get { return transform.TransformPoint(handle1); } set { handle1 = transform.InverseTransformPoint(value); } }
    public Vector3 globalHandle2 { get { return transform.TransformPoint(handle2); } set { handle2 = transform.InverseTransformPoint(value); } }
}
