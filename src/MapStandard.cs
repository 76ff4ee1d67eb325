// Held by MapDesignObject and MapDesign; the code reads none of it.
[System.Serializable]
public class MapStandard
{
}
