// Localization categories named in code.
public static class XUI
{
    public const string STG = "STG";
    public const string BUG_BRAIN = "BUG_BRAIN";
}
