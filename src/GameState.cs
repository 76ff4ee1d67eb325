/// <summary>
/// Four game states valued 0 to 3 in declared order; NONE is the zero default.
/// </summary>
public enum GameState
{
    NONE,
    PREPARE,
    START,
    ENDING
}
