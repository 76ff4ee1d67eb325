/// <summary>
/// States from INIT and NORMAL play to a level win, a CP win or a CP failure.
/// </summary>
public enum STG_CP_STATE
{
    INIT,
    NORMAL,
    LEVEL_WIN,
    CP_WIN,
    CP_FAILED
}
