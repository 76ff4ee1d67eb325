/// <summary>
/// Lets a hero menu node close its detector when asked.
/// </summary>
public interface INode_HeroMenu
{
    void CloseDetector();
}
