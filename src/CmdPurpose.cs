/// <summary>
/// Nine command purposes valued 0 to 8 in declared order; NONE is the zero default.
/// </summary>
public enum CmdPurpose
{
    NONE,
    HERO_MAIN,
    HERO_LEADER,
    HERO_PS,
    ITEM_COMMON,
    ITEM_DIRECT,
    ITEM_INSTANT,
    CREATE_HERO_CARD,
    SHOP_CARD
}
