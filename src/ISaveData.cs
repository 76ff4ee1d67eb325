/// <summary>
/// Writes an object's state into a DynOb and restores it from one.
/// </summary>
public interface ISaveData
{
    DynOb SaveOb();
    void LoadOb(DynOb ob);
}
