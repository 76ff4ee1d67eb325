/// <summary>
/// Supplies a single float value on request to a building delegate's holder.
/// </summary>
public interface IBuildingDelegate
{
    float GetBD_BW();
}
