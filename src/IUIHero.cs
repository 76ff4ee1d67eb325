/// <summary>
/// Lets a UI element be given the SD_Hero it should show.
/// </summary>
public interface IUIHero
{
    void SetHero(SD_Hero hero);
}
