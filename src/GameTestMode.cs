/// <summary>
/// Three test modes valued 0 to 2; LEVEL, being 0, is the default.
/// </summary>
public enum GameTestMode
{
    LEVEL,
    CP,
    MAIN
}
