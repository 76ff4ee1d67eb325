/// <summary>
/// Four auto-fill kinds valued 0 to 3 in declared order; SMALL is the default.
/// </summary>
public enum AutoFillType
{
    SMALL,
    BIG,
    LARGE,
    HUGE
}
