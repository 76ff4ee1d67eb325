/// <summary>
/// Reads and sets the STG_Unit that a drone is bound to as its target.
/// </summary>
public interface IDrone
{
    STG_Unit GetDroneTarget();
    void SetDroneTarget(STG_Unit bind_unit);
}
