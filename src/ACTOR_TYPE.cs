/// <summary>
/// Three actor kinds with implicit values 0 to 2; DECO, being 0, is what an unset field holds.
/// </summary>
public enum ACTOR_TYPE
{
    DECO,
    BLOCK,
    FRAGILE
}
