// Opposing sides have opposite values: ConstData.GetTargetFraction turns ENEMY into -(int)own side.
public enum Fraction
{
    NONE = 0,
    PLAYER = 1,
    MONSTER = -1,
    ALLY = 2,
    ENEMY = 3,
    BOTH = 4,
    CORPSE_P = 5,
    CORPSE_M = -5,
    CORPSE_BOTH = 6
}
