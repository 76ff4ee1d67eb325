// OK must be 0: ConstData compares CheckTech's result with 0.
public enum TECH_CHECK_RESULT
{
    OK = 0,
    HERO_NOT_MATCH,
    UNIQUE_CONFLICT,
    TECH_REPEAT
}
