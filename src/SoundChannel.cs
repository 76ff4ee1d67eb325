/// <summary>
/// Sound channels: three for UI at different levels and one for voice.
/// </summary>
public enum SoundChannel
{
    UI,
    UI_HIGH,
    UI_LOW,
    VOICE
}
