/*
 * Actor record with code and instance names, position, scale and rotation.
 */
using UnityEngine;

[System.Serializable]
public class MapDesignActor
{
    public string code_name;
    public string instance_name;
    public Vector2 pos;
    public Vector2 scale;
    public Vector3 rotation;
}
