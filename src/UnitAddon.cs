/*
 * Base for per-unit add-ons: Init stores the owning unit, and the release and update hooks do
 * nothing by default.
 */
using UnityEngine;

public class UnitAddon : MonoBehaviour
{
    [HideInInspector]
    public STG_Unit unit;
    public virtual void Init(STG_Unit unit_)
    {
        unit = unit_;
    }
    public virtual void OnRelease(STG_Unit unit_)
    {
    }
    public virtual void OnGameUpdate()
    {
    }
}
