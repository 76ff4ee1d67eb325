using UnityEngine;

// One visual effect of a death table row.
[System.Serializable]
public class UnitDeathEffectItem
{
    public string veffect;
    public float delay;
    public float scale;
    public Vector2 offset;
    public bool relative_to_center;
}
