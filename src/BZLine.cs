/*
 * Draws a BezierCurve into a LineRenderer by sampling each segment between neighbouring points a
 * fixed number of times. It draws once on Start and again every LateUpdate while live_update is
 * set. It also runs in edit mode, so the line follows the curve in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BZLine : MonoBehaviour {
    public int resolution = 30;
    public BezierCurve source;
    public LineRenderer lr;
    public bool live_update;
	
	
    // Use this for initialization
    void Start () {
        DrawLine();
    }

    public void LateUpdate () {
        if(live_update) {
            DrawLine();
        }
    }

    public void DrawLine() {
        if(source.pointCount <= 1) { return; }

        // Each segment gives resolution samples and the last point is added once, so 4 points at
        // resolution 30 give 30*3+1 = 91 positions.
        lr.positionCount = resolution * (source.pointCount - 1) + 1;
        float div_resolution = (float)resolution;
        if(source.points.Length > 1)
        {
            for(int i = 0 ; i < source.points.Length - 1 ; i++)
            {
                BezierPoint bp0 = source.points[i];
                BezierPoint bp1 = source.points[i + 1];
                for(int j = 0 ; j < resolution ; j++) {
                    // Sample j of segment i goes to slot i*resolution+j at parameter j/resolution,
                    // so t never reaches 1 inside the loop.
                    lr.SetPosition(i * resolution + j, BezierCurve.GetPoint(bp0, bp1, j / div_resolution));
                    
                }
            }
            // The final slot takes the last point exactly, because the loop stops one step short
            // of it.
            lr.SetPosition(lr.positionCount - 1, source.points[source.points.Length - 1].position);
        }
    }

    /// <summary>
    /// Cubic Bezier using Bernstein weights that always sum to 1: p=0 returns p1 and p=1 returns
    /// p2.
    /// </summary>
    public Vector3 GetBZ(Vector3 p1, Vector3 p2, Vector3 h1, Vector3 h2, float p) {
        float a = (1 - p) * (1 - p) * (1 - p);
        float b = 3 * (1 - p) * (1 - p) * p;
        float c = 3 * (1 - p) * p * p;
        float d = p * p * p;

        return p1 * a + b * h1 + c * h2 + d * p2;
    }
    
}
