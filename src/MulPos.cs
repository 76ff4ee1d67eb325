/*
 * Places the object between two local positions recorded from the context menu.
 */
using UnityEngine;

public class MulPos : MonoBehaviour
{
    public Vector3 pos1;
    public Vector3 pos2;
    [ContextMenu("RecordPosAs1")]
    public void RecordPosAs1()
    {
        pos1 = transform.localPosition;
    }
    [ContextMenu("RecordPosAs2")]
    public void RecordPosAs2()
    {
        pos2 = transform.localPosition;
    }
    public void SetPos(float lerp)
    {
        // Lerp clamps its input: 0 gives pos1, 1 gives pos2, and 0.5 gives the midpoint.
        transform.localPosition = Vector3.Lerp(pos1, pos2, lerp);
    }
}
