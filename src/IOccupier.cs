/// <summary>
/// Lets an occupier apply its occupation to the given STG_MapManager.
/// </summary>
public interface IOccupier
{
    void DoOccupy(STG_MapManager map);
}
