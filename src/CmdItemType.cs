/// <summary>
/// A single member, NOT_ITEM, valued 0, so it is also the default.
/// </summary>
public enum CmdItemType
{
    NOT_ITEM
}
