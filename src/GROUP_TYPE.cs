/// <summary>
/// Four group kinds valued 0 to 3; ATK, being 0, is what an unset field holds.
/// </summary>
public enum GROUP_TYPE
{
    ATK,
    DEF,
    BASE,
    ANY
}
