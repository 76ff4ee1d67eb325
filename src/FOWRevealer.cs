using UnityEngine;

/// <summary>
/// A circle of sight: it follows its object while that object lives and is active, or stays at a
/// fixed point when permanent. Turned off with active = false.
/// </summary>
[System.Serializable]
public class FOWRevealer
{
    public bool active = true;
    public float radius;
    public bool permanent;
    public Vector2 pos;
    [System.NonSerialized]
    public GameObject target;

    // False once the followed object is gone, so the system can drop it.
    public bool alive
    {
        get { return permanent || target != null; }
    }

    public bool Covers(Vector2 p)
    {
        if (!active || !alive)
        {
            return false;
        }
        Vector2 center = pos;
        if (!permanent)
        {
            if (!target.activeInHierarchy)
            {
                return false;
            }
            center = target.transform.position;
        }
        return (p - center).sqrMagnitude <= radius * radius;
    }
}
