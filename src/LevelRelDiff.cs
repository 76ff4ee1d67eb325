/// <summary>
/// Three difficulty grades for a level, from EASY to HARD.
/// </summary>
public enum LevelRelDiff
{
    EASY,
    NORMAL,
    HARD
}
