public enum GameTestMode
{
    CP,
    LEVEL,
    MAIN
}
