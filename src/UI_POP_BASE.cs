/// <summary>
/// Empty UI_WINDOW subclass with no members of its own.
/// </summary>
public class UI_POP_BASE : UI_WINDOW
{

}
