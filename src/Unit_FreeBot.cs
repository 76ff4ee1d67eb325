/// <summary>
/// OnSecond only calls the base implementation and adds nothing of its own.
/// </summary>
public class Unit_FreeBot : STG_Unit
{
    protected override void OnSecond()
    {
        base.OnSecond();
    }
}
