/// <summary>
/// Empty UI_WINDOW subclass with no members of its own.
/// </summary>
public class UI_TabPage : UI_WINDOW
{
}
