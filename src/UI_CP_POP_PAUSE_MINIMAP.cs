using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Empty UI_WINDOW subclass that gives this page its own component type.
/// </summary>
public class UI_CP_POP_PAUSE_MINIMAP : UI_WINDOW
{
}
