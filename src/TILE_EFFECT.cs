/// <summary>
/// Effects a tile can carry, with NONE for a plain tile.
/// </summary>
public enum TILE_EFFECT
{
    NONE,
    DOUBLE_DAM,
    FORTIFY,
    INFECTED
}
