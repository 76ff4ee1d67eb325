/// <summary>
/// Seven base kinds of command valued 0 to 6; NONE is the zero default.
/// </summary>
public enum CmdBaseType
{
    NONE,
    TROOP,
    HERO,
    BD,
    SKILL,
    PS,
    SW
}
