/// <summary>
/// Takes the text to show as a hotkey label.
/// </summary>
public interface IHotKeyText
{
    void SetHotkeyText(string text);
}
