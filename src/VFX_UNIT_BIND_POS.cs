/// <summary>
/// Where a visual effect binds on a unit: foot, centre or head.
/// </summary>
public enum VFX_UNIT_BIND_POS
{
    FOOT,
    CENTER,
    HEAD
}
