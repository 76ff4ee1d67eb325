/*
 * Map asset holding the stage, map_type, standard, sizes and the saved layout in data, which is
 * hidden from the inspector. MapManager skips assets with work_in_progress ticked.
 */
using UnityEngine;

[CreateAssetMenu]
public class MapDesignObject : ScriptableObject
{
    
    public string stage;

    public string map_type;

    [HelpBox("wont be found if ticked")]
    public bool work_in_progress;

    public MapStandard standard;

    public string default_visual = "";


    [HideInInspector]
    public string data;


    //----------


    public float data_version = 1;

    public float map_size_x = 85;
    public float map_size_y = 85;

    public float cam_size_x = 80;
    public float cam_size_y = 80;

    public string empty_tile_name = "VOID";
}
