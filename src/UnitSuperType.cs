/// <summary>
/// Unit grades NORMAL and SUPER, with ALL listed ahead of them.
/// </summary>
public enum UnitSuperType
{
    ALL,
    NORMAL,
    SUPER
}
