/// <summary>
/// Four flip strategies valued 0 to 3 in declared order; FULL is the zero default.
/// </summary>
public enum FlipStrategy
{
    FULL,
    H,
    HV,
    SIMPLE
}
