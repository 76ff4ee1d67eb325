/*
 * Plain record of an object's name, position, scale and rotation.
 */
using UnityEngine;

public class BluePrintObsData
{
    public string name;
    public Vector3 pos;
    public Vector3 scale;
    public Quaternion rot;
}
