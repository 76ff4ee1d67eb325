// Same values as TexType for the three terrain kinds.
public enum MapDesignTileEva
{
    NONE = 0,
    HOLLOW = 1,
    GROUND = 2,
    WALL = 3
}
