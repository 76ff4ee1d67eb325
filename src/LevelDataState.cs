/// <summary>
/// Normal, locked, or one of two completed states for a level's data.
/// </summary>
public enum LevelDataState
{
    NORMAL,
    LOCKED,
    COMPLETED,
    COMPLETED_TUT
}
