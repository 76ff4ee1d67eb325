/// <summary>
/// Four states: not yet fired, fired, flying, or invalid.
/// </summary>
public enum PJT_STATE
{
    NOT_FIRED,
    FIRED,
    FLYING,
    INVALID
}
