/// <summary>
/// How strongly the fog is drawn over the map; SetBlend holds the value.
/// </summary>
public class FOWRender
{
    public float blend;

    public void SetBlend(float value)
    {
        blend = value;
    }
}
