/// <summary>
/// Three flip strategies valued 0 to 2 in declared order; NO_FLIP is the zero default.
/// </summary>
public enum ActorFlipStrategy
{
    NO_FLIP,
    TWO_WAY,
    TWO_WAR_DIA
}
