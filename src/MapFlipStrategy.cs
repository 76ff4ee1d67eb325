// The six strategies LevelData draws with Random.Range(0, 6) come first; RANDOM and V_FLIP follow.
public enum MapFlipStrategy
{
    NONE,
    X_FLIP,
    Y_FLIP,
    ROT_90,
    ROT_180,
    ROT_270,
    RANDOM,
    V_FLIP
}
