/// <summary>
/// Five command categories valued 0 to 4; SKILL, being 0, is what an unset field holds.
/// </summary>
public enum CMD_CATEGORY
{
    SKILL,
    TROOP,
    BD,
    ITEM,
    TECH_PS
}
