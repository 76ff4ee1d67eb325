// TOOL_ColorMaskSetting casts its layer numbers to TexType: 1 abyss, 2 ground, 3 mountain.
public enum TexType
{
    HOLLOW = 1,
    GROUND = 2,
    WALL = 3
}
